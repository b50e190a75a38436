/*
 * Sums the runtime memory of all loaded meshes, materials, textures, animation clips and audio
 * clips, adds the profiler's used heap, and formats the results as one status string. GetStateStr
 * samples everything, stores each total in the static fields, and formats each one through
 * getMemoryStr, so the fields keep the values from the last call.
 */
using UnityEngine;
using System.Text;

public class memStat
{
	public static long MeshMemSize;
	public static long MatMemSize;
	public static long TexMemSize;
	public static long AnmMemSize;
	public static long AudioMemSize;
	public static long UsedHeapSize;
	public static long monoHeapSize;
	public static long monoUsedSize;

	public static string getMemoryStr(long s)
	{
		// Integer division truncates and the thresholds are strict, so 1,572,864 bytes prints as
		// 1MB while exactly 1,048,576 prints as 1024KB. Abs picks the unit for negative sizes too,
		// so -2048 gives -2KB.
		if(System.Math.Abs(s) > 1024*1024)
			return (s/(1024*1024)).ToString() + "MB";
		else if(System.Math.Abs(s) > 1024)
			return (s/1024).ToString() + "KB";
		else
			return s.ToString() + "B";

	}

	public static string GetStateStr()
	{
		long tmp = 0;
		UnityEngine.Object[] objs = Resources.FindObjectsOfTypeAll (typeof(Mesh));
		foreach (Object o in objs)
			tmp += Profiler.GetRuntimeMemorySize (o);
		MeshMemSize = tmp;
		
		// tmp is reset before each category so that each total covers only its own type.
		tmp = 0;
		objs = Resources.FindObjectsOfTypeAll (typeof(Material));
		foreach (Object o in objs)
			tmp += Profiler.GetRuntimeMemorySize (o);
		MatMemSize = tmp;

		tmp = 0;
		// Searching by the base type also counts derived textures such as Texture2D and
		// RenderTexture.
		objs = Resources.FindObjectsOfTypeAll (typeof(Texture));
		foreach (Object o in objs)
			tmp += Profiler.GetRuntimeMemorySize (o);
		TexMemSize = tmp;
		
		tmp = 0;
		objs = Resources.FindObjectsOfTypeAll (typeof(AnimationClip));
		foreach (Object o in objs)
			tmp += Profiler.GetRuntimeMemorySize (o);
		AnmMemSize = tmp;

		tmp = 0;
		objs = Resources.FindObjectsOfTypeAll (typeof(AudioClip));
		foreach (Object o in objs)
			tmp += Profiler.GetRuntimeMemorySize (o);
		AudioMemSize = tmp;

		UsedHeapSize = Profiler.usedHeapSize;

		monoHeapSize = get_mono_heap_size ();
		monoUsedSize = get_mono_used_size ();
		
		// The heap value ends the first line with a newline, and the mono values follow on a
		// second line.
		StringBuilder sb = new StringBuilder ();
		sb.Append ("mesh:" + getMemoryStr (MeshMemSize) + " ");
		sb.Append ("mat:" + getMemoryStr (MatMemSize) + " ");
		sb.Append ("texture:" + getMemoryStr (TexMemSize) + " ");
		sb.Append ("animation:" + getMemoryStr (AnmMemSize) + " ");
		sb.Append ("audio:" + getMemoryStr (AudioMemSize) + " ");
		sb.Append ("heap:" + getMemoryStr (UsedHeapSize) + "\n");
		sb.Append ("monoheap:" + getMemoryStr (monoHeapSize) + " ");
		sb.Append ("monoused:" + getMemoryStr (monoUsedSize) + " ");

		return sb.ToString ();
	}

	public static long get_mono_heap_size ()
	{
		long size = 0;

		return size;
	}

	public static long get_mono_used_size ()
	{
		long size = 0;

		return size;
	}
}
