/*
 * Quiz row: a question Q with four choices A to D, an Answer byte and a movie ID.
 */
using UnityEngine;

public class R_MovieQA
{
	public ushort ID;
	public ushort MovieID;
	public string Q;
	public string A;
	public string B;
	public string C;
	public string D;
	public byte Answer;
}
