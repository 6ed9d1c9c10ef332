/*
 * Describes one control point of a track as a node in a doubly linked chain that may loop back to
 * its startNode. SetupLinkage links an array of nodes in order, and GetPositionAndOrientation
 * evaluates a Catmull-Rom position and a slerped rotation between a node and its successor.
 * GetPath samples each node's segment to measure its arc length and builds a Path of contiguous
 * SubPaths. Traversals stop at a null nextNode or on returning to startNode, so both open and
 * looped chains end.
 */
using UnityEngine;

public class LevelNode : MonoBehaviour
{

	public LevelNode startNode;
	public LevelNode nextNode;
	public LevelNode previousNode;
	public bool freeTangent;
	public float tangentPower = 1;
	
	public Vector3 tangent {
		get { return transform.forward * tangentPower; }
	}
	
	/// <summary>
	/// The setter aims the node at value and sets tangentPower to the distance, so the getter then
	/// yields that point again.
	/// </summary>
	public Vector3 worldTangent {
		get { return transform.position + tangent;  }
		set {
			transform.LookAt(value);
			tangentPower = (transform.position - value).magnitude;
		}
	}
	
	public Vector3 worldNegTangent {
		get { return transform.position - tangent;  }
	}

	/// <summary>
	/// Counts this node plus its successors, stopping at a null link or at startNode; from the
	/// start node, a loop of four nodes gives 4.
	/// </summary>
	public int CountTail()
	{
		int total = 1;
		
		for(LevelNode next = this.nextNode; next != null && next != startNode; next = next.nextNode) {
			total++;
		}
		
		return total;
	}
	
	public LevelNode[] nodes {
		get {
			// A node with no startNode becomes its own start, and the field keeps that value.
			if(startNode == null) {
				startNode = this;
			}
			System.Collections.Generic.List<LevelNode> nodes = new System.Collections.Generic.List<LevelNode>();
			nodes.Add(startNode);
			LevelNode trav = startNode;
			while(trav.nextNode != null && trav.nextNode != startNode) {
				trav = trav.nextNode;
				nodes.Add(trav);
			}
			return nodes.ToArray();
		}
	}
	
	/// <summary>
	/// For three nodes and an open chain, the links become 0→1→2 with matching previous links,
	/// while node0's previous and node2's next are left as they were. With pConnectLoop,
	/// node0.previous is node2 and node2.next is node0.
	/// </summary>
	public static void SetupLinkage(LevelNode[] allNodes, bool pConnectLoop = false)
	{
		LevelNode startNode = allNodes[0];
		
		allNodes.ForEach((LevelNode pNode, int pIndex)=>{
			pNode.transform.name = "node_" + pIndex;
			pNode.startNode = startNode;
			if(pConnectLoop || pIndex > 0) {
				int idx = (pIndex == 0) ? allNodes.Length - 1 : pIndex - 1;
				pNode.previousNode = allNodes[idx];
			}
			if(pIndex == allNodes.Length - 1) {
				if(pConnectLoop) {
					pNode.nextNode = startNode;
				}
			} else {
				pNode.nextNode = allNodes[pIndex + 1];
			}
		});
	}
	
	public static void GetPositionAndOrientation(out Vector3 pPosition, out Quaternion pRotation, LevelNode pA, float t)
	{
		// Each whole unit of t steps one node forward: t = 2.5 moves two nodes and leaves 0.5,
		// while t = 1 stays on the node.
		for(; t > 1; --t)
			pA = pA.nextNode;
		
		LevelNode A = pA;
		LevelNode B = pA.nextNode;	

		if(B != null) {
			// Catmull-Rom needs the neighbours on both sides; at the ends of an open track the end
			// node stands in for the missing one.
			Vector3 P0 = (A.previousNode != null ? A.previousNode : A).transform.position;
			Vector3 P1 = A.transform.position; 
			Vector3 P2 = B.transform.position;
			Vector3 P3 = (B.nextNode != null ? B.nextNode : B).transform.position;
			
			pPosition = Spline.CatmullRom(P0, P1, P2, P3, t);
			
			pRotation = Quaternion.Slerp(A.transform.rotation, B.transform.rotation, t);      
		} else {	
			pPosition = A.transform.position;
			pRotation = A.transform.rotation;	
		}
	}
	
	public static Path GetPath(LevelNode pFrom, int pCount, int pResolution)
	{
		System.Collections.Generic.List<Path.SubPath> subPaths = new System.Collections.Generic.List<Path.SubPath>();
		System.Collections.Generic.List<LevelNode> nodes = new System.Collections.Generic.List<LevelNode>();
		
		// Collects up to pCount nodes and stops early at the end of an open chain.
		for(int t = 0; t < pCount && pFrom != null; pFrom = pFrom.nextNode, t++) {
			nodes.Add(pFrom);
		}

		if(nodes.Count <= 0) {
			D.LogError("could not select a path!");
			return null;
		}

		{
			float totalDistance = 0;
			Vector3 lastPoint = nodes[0].transform.position;
			
			nodes.ForEach(firstNode => { 
				float startDistance = totalDistance;
				// Each segment takes pResolution + 1 samples, and the chord lengths are summed.
				// Because lastPoint carries over between segments, the ranges join end to end. On
				// an open chain's last node every sample is the node's position, so its length is
				// 0.
				for(int i = 0; i <= pResolution; ++i) {
					float t = (float)i/pResolution;
					Vector3 p;
					Quaternion r;
					GetPositionAndOrientation(out p, out r, firstNode, t);
					totalDistance += Vector3.Distance(p, lastPoint);
					lastPoint = p;
				}
				
				subPaths.Add(new Path.SubPath() {
					node = firstNode,
					startDistance = startDistance,
					endDistance = totalDistance,
					length = totalDistance - startDistance
				});
			});
		}
		
		return new Path(subPaths.ToArray());
	}
}
