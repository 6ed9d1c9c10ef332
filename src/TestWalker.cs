/*
 * Moves its object along a path built from a level node chain at a fixed speed, setting position
 * and facing directly each frame. Start builds the path once from the chain's start node, tail
 * count and resolution.
 */
using UnityEngine;

public class TestWalker : MonoBehaviour
{
	public LevelNode node;
	public bool reset;
	public Path _path;

	public int resolution = 1000;

	public float speed = 60;
	public float _trackPosition;

	void Start ()
	{
		reset = true;

		if (this.node != null) {
			this._path = LevelNode.GetPath(this.node.startNode, this.node.CountTail(), this.resolution);
		}
	}

	void Update ()
	{
		if (node != null)
		{
			// node is replaced by its chain's start node, the same node the path was built from.
			node = node.startNode;

			this._trackPosition += speed * Time.deltaTime;

			Quaternion newr; Vector3 newp;
			this._path.GetPoint(out newp, out newr, this._trackPosition);

			this.transform.Translate(Vector3.zero);

			this.transform.position = newp;
			this.transform.rotation = newr;
			this.transform.Translate(Vector3.zero);
		}
	}
}
