/*
 * Builds a mesh of randomly oriented quads at start and, every frame, passes the material the
 * direction to a target in local space, scaled by a speed. All four vertices of a quad share a
 * normal and a UV that holds a random lifetime and phase, so the per-particle data is stored in
 * the mesh instead of in script fields. SetSpeed sets the speed relative to the serialized base.
 */
using UnityEngine;
using System.Collections.Generic;

public class FxExhaust : MonoBehaviour
{
	private float speed;

	[SerializeField]
	private Transform target;

	[SerializeField]
	private float baseSpeed = 400;

	[SerializeField]
	private int amount = 64;

	private void Start()
	{
		speed = baseSpeed;
		var mesh = new Mesh();

		var tris = new List<int>();
		var vertices = new List<Vector3>();
		var normals = new List<Vector3>();
		var uvs = new List<Vector2>();
		var uvs1 = new List<Vector2>();

		for (int i = 0; i < amount; i++)
		{
			var axis = Quaternion.Euler(
				Random.Range(0f, 360f),
				Random.Range(0f, 360f),
				Random.Range(0f, 360f));
			// UV.x holds the lifetime (30–60) and UV.y the phase (0–1), the same on all four
			// corners of a quad.
			float lifetime = Random.Range(30f, 60f);
			float phase = Random.Range(0f, 1f);
			// Half-width of the quad: the corners sit at ±x on the local X and Z axes before
			// rotation.
			float x = Random.Range(0.05f, .5f);

			vertices.Add(axis * new Vector3(+ x, 0f, x));
			vertices.Add(axis * new Vector3(- x, 0f, x));
			vertices.Add(axis * new Vector3(+ x, 0f, -x));
			vertices.Add(axis * new Vector3(- x, 0f, -x));
			for (int j = 0; j < 4; j++)
			{
				normals.Add(axis * new Vector3(0f, 1f, 0f));
				uvs.Add(new Vector2(lifetime, phase));
			}

			// Indices of the four vertices just added, for example 0–3 for the first quad and 4–7
			// for the second.
			int topLeft = vertices.Count - 4;
			int topRight = vertices.Count - 3;
			int bottomLeft = vertices.Count - 2;
			int bottomRight = vertices.Count - 1;
			tris.Add(bottomLeft);
			tris.Add(topRight);
			tris.Add(topLeft);
			tris.Add(topRight);
			tris.Add(bottomLeft);
			tris.Add(bottomRight);
		}

		mesh.vertices = vertices.ToArray();
		mesh.normals = normals.ToArray();
		mesh.triangles = tris.ToArray();
		mesh.uv = uvs.ToArray();
		mesh.uv1 = uvs1.ToArray();
		// Bounds are fixed as a 64-unit cube around the origin instead of being computed from the
		// vertices.
		mesh.bounds = new Bounds(Vector3.zero, Vector3.one * 64f);
		
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}

	private void Update()
	{
		var dir = target.position - transform.position;
		var localDir = transform.InverseTransformDirection(dir).normalized;
		this.renderer.material.SetVector("_Target", localDir * speed);
	}

	public void SetSpeed(float speed)
	{
		// Replaces the speed instead of adding to it: SetSpeed(100) with base 400 gives 500 every
		// time.
		this.speed = baseSpeed + speed;
	}
}
