/*
 * Each frame, re-sums vertex and triangle counts over every MeshFilter on this object and its
 * children, skipping any without a shared mesh, and writes the totals to the attached GUIText.
 */
using UnityEngine;

[RequireComponent(typeof(GUIText))]
[AddComponentMenu("Telletia/Debug/Graphics Stats")]
public class GraphicsStats : MonoBehaviour
{
	private Transform thisTransform;
	private int triangles = 0;
	private int vertices = 0;

	void Start()
	{
		thisTransform = transform;
	}

	void Update()
	{
		vertices = 0;
		triangles = 0;
		Component[] filters = thisTransform.GetComponentsInChildren(typeof(MeshFilter));
		foreach (MeshFilter f in filters)
		{
			if (f.sharedMesh != null)
			{
				vertices += f.sharedMesh.vertexCount;
				// The triangles array holds three indices per triangle, so a cube with 36 indices
				// counts as 12 triangles.
				triangles += f.sharedMesh.triangles.Length / 3;
			}
		}
		
		guiText.text = "There are " + vertices + " vertices and " + triangles + " triangles in this object.";
	}
}
