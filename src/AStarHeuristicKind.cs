/*
 * Picks one of two A* heuristics: Diagonal (0) or Euclidian (1).
 */
using UnityEngine;

public enum AStarHeuristicKind
{
	Diagonal,
	Euclidian
}
