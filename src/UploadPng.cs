/*
 * A Unity component whose button posts one PNG, taken from a folder under the data path, to a
 * fixed URL as a multipart form with an "id" field, then logs the reply. UploadFilesToRemoteUrl
 * builds the whole body in memory: each form field, a delimiter, then for each name a header, the
 * file bytes and another delimiter. The last delimiter is then turned into the closing one. The
 * request runs synchronously, so the GUI pauses until the server answers or fails.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;

public class UploadPng : MonoBehaviour
{
	private string screenShotURL;
	private string path;
	/// <summary>
	/// Each name is joined to path with "/" to open the file, and is also sent as that part's field
	/// name and filename.
	/// </summary>
	private string[] FileNames;
	private string id;

	void Awake()
	{
		screenShotURL = "http://upload.example/app/101/Android/testUpload.aspx";
		FileNames = new string[] { "BOD_02.png" };
		path = Application.dataPath + "/_ART/Image/UI";
		id = "BOD_02.png";
	}

	void OnGUI()
	{
		if (GUI.Button(new Rect(10, 10, 150, 100), "Upload imige"))
		{
			Debug.Log("Upload imige");
			string screenShotURL = this.screenShotURL;
			string path = this.path;
			string[] FileNames = this.FileNames;
			NameValueCollection nvc = new NameValueCollection();
			nvc.Add("id", id);
			string reply = UploadFilesToRemoteUrl(screenShotURL, path, FileNames, nvc);
			Debug.Log(reply);
		}
	}

	/// <summary>
	/// 把当前相册图片上传到服务器
	/// POST必须是指定FORM表单里的每一个KEY,否则传不了值。
	/// POST表单的KEY 决定了接收文件的名称。
	/// </summary>
	public string UploadFilesToRemoteUrl(string url, string filePath, IEnumerable fileNames, NameValueCollection param)
	{
		//分界线
		var boundary = "----------------------------" + Guid.NewGuid().ToString();
		var webRequest = (HttpWebRequest)HttpWebRequest.Create(url);

		//请求头部信息
		webRequest.ContentType = string.Format("multipart/form-data; boundary={0}", boundary);
		webRequest.Method = "POST";
		webRequest.KeepAlive = true;
		webRequest.Credentials = CredentialCache.DefaultCredentials;

		using (var memStream = new MemoryStream())
		{
			//分界线，写上一个分界线
			byte[] boundarybytes = System.Text.Encoding.UTF8.GetBytes(string.Format("\r\n--{0}\r\n", boundary));
			// The doubled braces survive this Format as {0} and {1}, so the second Format fills in
			// key and value, e.g. key "id" and value "BOD_02.png" give a part whose name is "id"
			// and whose body is "BOD_02.png".
			string paramrHeader = string.Format(
				"\r\n--{0}\r\nContent-Disposition: form-data; name=\"{{0}}\";\r\n\r\n{{1}}", boundary);

			//POST普通KEY
			foreach (var byteArray in param.Keys.Cast<string>()
				.Select(key => string.Format(paramrHeader, key, param[key]))
				.Select(paramItem => System.Text.Encoding.UTF8.GetBytes(paramItem)))
			{
				memStream.Write(byteArray, 0, byteArray.Length);
			}
			// This delimiter opens the first file part; with no file names it becomes the closing
			// delimiter.
			memStream.Write(boundarybytes, 0, boundarybytes.Length);

			//读取文件并写入请求的数据流
			foreach (var fileName in fileNames)
			{
				//写入文件头部（图片格式image/jpeg，普通文件为：application/octet-stream）
				string headerTemplate = "Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"\r\n Content-Type: application/octet-stream\r\n\r\n";

				// The field name and the filename are the same string here, the extension
				// included.
				var headerbytes = System.Text.Encoding.UTF8.GetBytes(string.Format(headerTemplate, fileName, fileName));
				memStream.Write(headerbytes, 0, headerbytes.Length);

				//写入文件
				using (FileStream fileStream = new FileStream(string.Format("{0}/{1}", filePath, fileName), FileMode.Open, FileAccess.Read))
				{
					//写入文件--读取的文件流写入请求的二进制流
					byte[] buffer = new byte[1024];
					var bytesRead = 0;
					while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
					{
						memStream.Write(buffer, 0, bytesRead);
					}
					//一个文件写入完，加上分界线后再写一个
					memStream.Write(boundarybytes, 0, boundarybytes.Length);
				}
			}

			//最后一个分界线改为结束分界线
			memStream.SetLength(memStream.Length - 2);
			// SetLength does not move Position, which stays two bytes past the new end; without
			// this reset the trailer would land after a zero-filled gap.
			memStream.Position = memStream.Length;
			byte[] trailerbytes = System.Text.Encoding.UTF8.GetBytes("--\r\n");
			memStream.Write(trailerbytes, 0, trailerbytes.Length);

			// The body is fully buffered so ContentLength can be set before the request stream is
			// opened.
			webRequest.ContentLength = memStream.Length;
			memStream.Position = 0;
			byte[] tempBuffer = new byte[memStream.Length];
			memStream.Read(tempBuffer, 0, tempBuffer.Length);
			memStream.Close();
			// Errors while sending are outside the try below and reach the caller.
			webRequest.GetRequestStream().Write(tempBuffer, 0, tempBuffer.Length);
		}

		WebResponse webResponse = null;

		//返回请求返回的结果
		string httpStatusCode = string.Empty;

		try
		{
			webResponse = webRequest.GetResponse();
			Stream responseStream = webResponse.GetResponseStream();
			StreamReader streamReader = new StreamReader(responseStream, true);
			httpStatusCode = streamReader.ReadToEnd();
			webResponse.Close();
		}
		catch (Exception)
		{
			// The exception message is dropped, so a failure returns the empty string, the same as
			// an empty reply body.
			if (webResponse != null)
			{
				webResponse.Close();
			}
		}
		webResponse = null;
		return httpStatusCode;
	}
}
