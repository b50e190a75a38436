/*
 * Builds multipart/form-data POST bodies in memory and sends them with HttpWebRequest, and adds a
 * screen button that uploads one fixed image. Each static method makes a boundary and writes the
 * form fields from a NameValueCollection. It then writes any file parts and turns the final
 * delimiter into the closing one. Next it sets ContentLength and writes the whole buffer to the
 * request stream. The reply is read inside a try: three methods return its text or an error
 * message, while Upload returns raw bytes and a success flag. Awake fills the fields that OnGUI
 * passes to UploadFilesToRemoteUrl.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;

public class UploadFile : MonoBehaviour {

	/// <summary>
	/// Settings read by the button upload; Awake fills them before the first OnGUI call.
	/// </summary>
	string screenShotURL;
	string path;
	string[] FilePaths;
	string id;

	void Awake()
	{
		screenShotURL = "http://upload.example/app/101/Android/testUpload.aspx";
		// Holds a single file under the project's data folder; id carries its file name as a
		// separate form field.
		FilePaths = new string[]{ Application.dataPath + "/_ART/Image/UI/BOD_02.png"};
		id = "BOD_02.png";
	}

	void OnGUI()
	{
		// The upload runs synchronously on the main thread, so the frame waits until the server
		// answers or the request fails; the reply text or error message is then logged.
		if (GUI.Button(new Rect(10, 10, 150, 100), "Upload imige"))
		{
			Debug.Log("Upload imige");
			string screenShotURL = this.screenShotURL;
			string[] FilePaths = this.FilePaths;
			NameValueCollection nvc = new NameValueCollection();
			nvc.Add("id", id);
			string reply = UploadFilesToRemoteUrl(screenShotURL, FilePaths, nvc);
			Debug.Log(reply);
		}
	}

	/// <summary>
	/// 把当前相册图片上传到服务器
	/// POST必须是指定FORM表单里的每一个KEY,否则传不了值。
	/// POST表单的KEY 决定了接收文件的名称。
	/// </summary>
	public static string UploadFilesToRemoteUrl(string url, IEnumerable filePaths, NameValueCollection param)
	{
		//分界线
		var boundary = "------WebKitFormBoundary" + (System.DateTime.Now.Ticks.ToString("x"));
		// The boundary above is the current tick count in hex after a fixed prefix, so each
		// request gets a different one; every part below is delimited by "--" plus this string.
		var webRequest = (HttpWebRequest)HttpWebRequest.Create(url);

		//请求头部信息
		webRequest.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
		webRequest.Method = "POST";
		webRequest.KeepAlive = true;
		webRequest.Credentials = CredentialCache.DefaultCredentials;

		using (var memStream = new MemoryStream())
		{
			var sb = new StringBuilder();
			var paramrHeader = string.Format("\r\n--{0}\r\nContent-Disposition: form-data; name=\"{{0}}\";\r\n\r\n{{1}}", boundary);

			// Each field is written as CRLF, delimiter line, Content-Disposition line, blank line,
			// then the value; the leading CRLF ends the previous value, e.g. key id with value
			// BOD_02.png gives "\r\n--B\r\nContent-Disposition: form-data;
			// name="id";\r\n\r\nBOD_02.png".
			foreach (var item in param.Keys)
			{
				sb.Append("\r\n");
				sb.Append(string.Format("--{0}\r\n", boundary));
				sb.Append(string.Format("Content-Disposition: form-data; name=\"{0}\";\r\n", item.ToString()));
				sb.Append("\r\n");
				sb.Append(param[item.ToString()]);
			}
			if (sb.Length > 0)
			{
				byte[] byteArray = Encoding.UTF8.GetBytes(sb.ToString());
				memStream.Write(byteArray, 0, byteArray.Length);
			}
			sb.Remove(0, sb.Length);

			// This delimiter ends the last field value and opens the first file part; it is
			// written even with no fields or files, so the closing step below always has a
			// delimiter to rewrite.
			byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes(string.Format("\r\n--{0}\r\n", boundary));
			memStream.Write(boundarybytes, 0, boundarybytes.Length);

			//读取文件并写入请求的数据流
			foreach (string filePath in filePaths)
			{
				//路径为空则跳过
				if (string.IsNullOrEmpty(filePath))
				{
					continue;
				}

				//写入文件头部（图片格式image/jpeg，普通文件为：application/octet-stream）
				string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n Content-Type: application/octet-stream\r\n\r\n";
				// The field name is the file name without extension and filename is the full name,
				// e.g. BOD_02.png gives name BOD_02 and filename BOD_02.png.
				var header = string.Format(headerTemplate, Path.GetFileNameWithoutExtension(filePath), Path.GetFileName(filePath));
				var headerbytes = Encoding.UTF8.GetBytes(header);
				memStream.Write(headerbytes, 0, headerbytes.Length);

				// FileMode.Open throws if the file is missing; the body is built outside the try
				// below, so that exception reaches the caller instead of becoming an error string.
				using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					//写入文件--读取的文件流写入请求的二进制流
					byte[] buffer = new byte[1024 * 8];
					var bytesRead = 0;
					// Copies the file in 8 KB chunks until Read returns 0 at end of file; each
					// file is then followed by the same delimiter that opens the next part.
					while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
					{
						memStream.Write(buffer, 0, bytesRead);
					}
					//一个文件写入完，加上分界线后再写一个
					memStream.Write(boundarybytes, 0, boundarybytes.Length);
				}
			}

			// The last delimiter is turned into the closing "--boundary--" delimiter.
			memStream.SetLength(memStream.Length - 2);
			// For boundary B the tail goes from "\r\n--B\r\n" to "\r\n--B--\r\n".
			byte[] closingbytes = System.Text.Encoding.ASCII.GetBytes("--\r\n");
			memStream.Write(closingbytes, 0, closingbytes.Length);

			// ContentLength has to be set before GetRequestStream is called, which is why the
			// whole body is buffered in memory first and its exact length is known here.
			webRequest.ContentLength = memStream.Length;
			memStream.Position = 0;
			byte[] tempBuffer = new byte[memStream.Length];
			// MemoryStream.Read hands back every remaining byte, so this one call copies the full
			// body.
			memStream.Read(tempBuffer, 0, tempBuffer.Length);
			memStream.Close();

			webRequest.GetRequestStream().Write(tempBuffer, 0, tempBuffer.Length);
		}

		WebResponse httpWebResponse = null;

		//返回请求返回的结果
		string httpStatusCode = string.Empty;

		try
		{
			// GetResponse throws a WebException for error status codes as well as network
			// failures, so both end in the catch; the StreamReader picks its encoding from a byte
			// order mark when there is one.
			httpWebResponse = webRequest.GetResponse();
			Stream responseStream = httpWebResponse.GetResponseStream();
			StreamReader streamReader = new StreamReader(responseStream, true);
			httpStatusCode = streamReader.ReadToEnd();
			httpWebResponse.Close();
		}
		catch (Exception ex)
		{
			//返回错误信息
			httpStatusCode = "上傳失敗：" + ex.Message;
			// The response is still null when GetResponse itself threw, so it is closed here only
			// when the failure came later, while reading.
			if (httpWebResponse != null)
			{
				httpWebResponse.Close();
			}
		}
		httpWebResponse = null;
		// The returned string holds the response body on success, or the prefixed exception
		// message on failure.
		return httpStatusCode;
	}

	/// <summary>
	/// 把当前相册图片上传到服务器
	/// POST必须是指定FORM表单里的每一个KEY,否则传不了值。
	/// POST表单的KEY 决定了接收文件的名称。
	/// </summary>
	public static string UploadOneFile(string url, string fileName, byte[] fileData, NameValueCollection param)
	{
		//分界线
		var boundary = "------WebKitFormBoundary" + (System.DateTime.Now.Ticks.ToString("x"));
		// Same layout as UploadFilesToRemoteUrl, but the single file's bytes come from fileData
		// instead of disk, fileName is used as given for filename, and its extension-less form is
		// the field name.
		var webRequest = (HttpWebRequest)HttpWebRequest.Create(url);

		//请求头部信息
		webRequest.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
		webRequest.Method = "POST";
		webRequest.KeepAlive = true;
		webRequest.Credentials = CredentialCache.DefaultCredentials;

		using (var memStream = new MemoryStream())
		{
			var sb = new StringBuilder();
			foreach (var item in param.Keys)
			{
				sb.Append("\r\n");
				sb.Append(string.Format("--{0}\r\n", boundary));
				sb.Append(string.Format("Content-Disposition: form-data; name=\"{0}\";\r\n", item.ToString()));
				sb.Append("\r\n");
				sb.Append(param[item.ToString()]);
				// Each field key and value is also logged through CommonFunction.DebugMsg.
				CommonFunction.DebugMsg(string.Format("UploadOneFile: key={0}  value={1}", item.ToString(), param[item.ToString()]));
			}
			if (sb.Length > 0)
			{
				byte[] byteArray = Encoding.UTF8.GetBytes(sb.ToString());
				memStream.Write(byteArray, 0, byteArray.Length);
			}
			sb.Remove(0, sb.Length);


			byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes(string.Format("\r\n--{0}\r\n", boundary));
			memStream.Write(boundarybytes, 0, boundarybytes.Length);

			//写入文件头部（图片格式image/jpeg，普通文件为：application/octet-stream）
			string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n Content-Type: application/octet-stream\r\n\r\n";

			var header = string.Format(headerTemplate, Path.GetFileNameWithoutExtension(fileName), fileName);
			var headerbytes = Encoding.UTF8.GetBytes(header);
			memStream.Write(headerbytes, 0, headerbytes.Length);
			// fileData is written unchanged, then followed by the delimiter that the next lines
			// turn into the closing one.
			memStream.Write(fileData, 0, fileData.Length);
			memStream.Write(boundarybytes, 0, boundarybytes.Length);
			// The last delimiter is turned into the closing "--boundary--" delimiter.
			memStream.SetLength(memStream.Length - 2);
			byte[] closingbytes = System.Text.Encoding.ASCII.GetBytes("--\r\n");
			memStream.Write(closingbytes, 0, closingbytes.Length);
			webRequest.ContentLength = memStream.Length;
			memStream.Position = 0;
			byte[] tempBuffer = new byte[memStream.Length];
			memStream.Read(tempBuffer, 0, tempBuffer.Length);
			memStream.Close();

			webRequest.GetRequestStream().Write(tempBuffer, 0, tempBuffer.Length);
		}

		WebResponse httpWebResponse = null;

		//返回请求返回的结果
		string httpStatusCode = string.Empty;

		try
		{
			httpWebResponse = webRequest.GetResponse();
			Stream responseStream = httpWebResponse.GetResponseStream();
			StreamReader streamReader = new StreamReader(responseStream, true);
			httpStatusCode = streamReader.ReadToEnd();
			httpWebResponse.Close();
		}
		catch (Exception ex)
		{
			//返回错误信息
			httpStatusCode = "上傳失敗：" + ex.Message;
			if (httpWebResponse != null)
			{
				httpWebResponse.Close();
			}
		}
		httpWebResponse = null;
		return httpStatusCode;
	}

	/// <summary>
	/// 把当前相册图片上传到服务器
	/// POST必须是指定FORM表单里的每一个KEY,否则传不了值。
	/// POST表单的KEY 决定了接收文件的名称。
	/// </summary>
	public static string UploadForm(string url, NameValueCollection param)
	{
		//分界线
		var boundary = "------WebKitFormBoundary" + (System.DateTime.Now.Ticks.ToString("x"));
		// Sends only the form fields, with no file part.
		var webRequest = (HttpWebRequest)HttpWebRequest.Create(url);

		//请求头部信息
		webRequest.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
		webRequest.Method = "POST";
		webRequest.KeepAlive = true;
		webRequest.Credentials = CredentialCache.DefaultCredentials;

		using (var memStream = new MemoryStream())
		{
			var sb = new StringBuilder();
			foreach (var item in param.Keys)
			{
				sb.Append("\r\n");
				sb.Append(string.Format("--{0}\r\n", boundary));
				sb.Append(string.Format("Content-Disposition: form-data; name=\"{0}\";\r\n", item.ToString()));
				sb.Append("\r\n");
				sb.Append(param[item.ToString()]);
			}
			if (sb.Length > 0)
			{
				byte[] byteArray = Encoding.UTF8.GetBytes(sb.ToString());
				memStream.Write(byteArray, 0, byteArray.Length);
			}
			sb.Remove(0, sb.Length);

			byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes(string.Format("\r\n--{0}\r\n", boundary));
			// This delimiter is at once rewritten as the closing one; with an empty collection the
			// whole body is just "\r\n--B--\r\n".
			memStream.Write(boundarybytes, 0, boundarybytes.Length);
			// The last delimiter is turned into the closing "--boundary--" delimiter.
			memStream.SetLength(memStream.Length - 2);
			byte[] closingbytes = System.Text.Encoding.ASCII.GetBytes("--\r\n");
			memStream.Write(closingbytes, 0, closingbytes.Length);
			webRequest.ContentLength = memStream.Length;
			memStream.Position = 0;
			byte[] tempBuffer = new byte[memStream.Length];
			memStream.Read(tempBuffer, 0, tempBuffer.Length);
			memStream.Close();

			webRequest.GetRequestStream().Write(tempBuffer, 0, tempBuffer.Length);
		}

		WebResponse httpWebResponse = null;

		//返回请求返回的结果
		string httpStatusCode = string.Empty;

		try
		{
			httpWebResponse = webRequest.GetResponse();
			Stream responseStream = httpWebResponse.GetResponseStream();
			StreamReader streamReader = new StreamReader(responseStream, true);
			httpStatusCode = streamReader.ReadToEnd();
			httpWebResponse.Close();
		}
		catch (Exception ex)
		{
			//返回错误信息
			httpStatusCode = "上傳失敗：" + ex.Message;
			if (httpWebResponse != null)
			{
				httpWebResponse.Close();
			}
		}
		httpWebResponse = null;
		return httpStatusCode;
	}

	/// <summary>
	/// 把当前相册图片上传到服务器
	/// POST必须是指定FORM表单里的每一个KEY,否则传不了值。
	/// POST表单的KEY 决定了接收文件的名称。
	/// </summary>
	public static bool Upload(string url, NameValueCollection param, out byte[] responseData, out string error)
	{
		// Both outputs start null; error stays null unless an exception is caught, which is what
		// the return value tests.
		error = null;
		responseData = null;

		//分界线
		var boundary = "------WebKitFormBoundary" + (System.DateTime.Now.Ticks.ToString("x"));
		var webRequest = (HttpWebRequest)HttpWebRequest.Create(url);

		//请求头部信息
		webRequest.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
		webRequest.Method = "POST";
		webRequest.KeepAlive = true;
		webRequest.Credentials = CredentialCache.DefaultCredentials;

		using (var memStream = new MemoryStream())
		{
			var sb = new StringBuilder();
			foreach (var item in param.Keys)
			{
				sb.Append("\r\n");
				sb.Append(string.Format("--{0}\r\n", boundary));
				sb.Append(string.Format("Content-Disposition: form-data; name=\"{0}\";\r\n", item.ToString()));
				sb.Append("\r\n");
				sb.Append(param[item.ToString()]);
			}
			if (sb.Length > 0)
			{
				byte[] byteArray = Encoding.UTF8.GetBytes(sb.ToString());
				memStream.Write(byteArray, 0, byteArray.Length);
			}
			sb.Remove(0, sb.Length);

			byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes(string.Format("\r\n--{0}\r\n", boundary));
			memStream.Write(boundarybytes, 0, boundarybytes.Length);
			// The last delimiter is turned into the closing "--boundary--" delimiter.
			memStream.SetLength(memStream.Length - 2);
			byte[] closingbytes = System.Text.Encoding.ASCII.GetBytes("--\r\n");
			memStream.Write(closingbytes, 0, closingbytes.Length);
			webRequest.ContentLength = memStream.Length;
			memStream.Position = 0;
			byte[] tempBuffer = new byte[memStream.Length];
			memStream.Read(tempBuffer, 0, tempBuffer.Length);
			memStream.Close();

			webRequest.GetRequestStream().Write(tempBuffer, 0, tempBuffer.Length);
		}

		WebResponse httpWebResponse = null;

		try
		{
			httpWebResponse = webRequest.GetResponse();
			Stream responseStream = httpWebResponse.GetResponseStream();

			Debug.Log(httpWebResponse.ContentLength);

			StreamReader streamReader = new StreamReader(responseStream);

			// The buffer is sized from the response's Content-Length; the loop repeats Read
			// because one call may return fewer bytes than asked, and it stops early if the stream
			// ends, leaving the rest zero.
			byte[] codes = new byte[httpWebResponse.ContentLength];
			int offset = 0;
			int read;
			while (offset < codes.Length && (read = responseStream.Read(codes, offset, codes.Length - offset)) > 0)
			{
				offset += read;
			}

			responseData = codes;

			// Closing the reader also closes the response stream it wraps.
			streamReader.Close();
		}
		catch (Exception ex)
		{
			//返回错误信息
			error = ex.Message;
			if (httpWebResponse != null)
			{
				httpWebResponse.Close();
			}
		}
		httpWebResponse = null;
		// True only when no exception was caught.
		return error == null;
	}
}
