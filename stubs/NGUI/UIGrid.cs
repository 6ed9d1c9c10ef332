// Replacement for NGUI (UI library): UIGrid lays its active children out in cells of cellWidth x cellHeight,
// maxPerLine to a line (0: one line), sorted by name if `sorted`; repositionNow repositions on the next Update.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool repositionNow = false;

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
			if (child.gameObject.active) children.Add(child);
		if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		for (int i = 0; i < children.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0;
			int cell = maxPerLine > 0 ? i % maxPerLine : i;
			float z = children[i].localPosition.z;
			children[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * cell, -cellHeight * line, z)
				: new Vector3(cellWidth * line, -cellHeight * cell, z);
		}
	}
}
