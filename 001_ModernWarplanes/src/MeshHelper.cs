/*
 * Builds a nine-slice rectangle mesh: a width by height quad centred on the origin, split by four
 * border sizes into a 4x4 vertex grid and 18 triangles. UVs turn the same border sizes, counted in
 * texture pixels, into fractions of the texture, so corner pieces keep their texels while the
 * middle stretches. The vertex and UV arrays are static and overwritten on every build.
 */
using UnityEngine;

public static class MeshHelper
{

	/// <summary>
	/// Uses the same border size on all four sides.
	/// </summary>
	public static void BuildFluidRect(this Mesh mesh, float width, float height, int textureWidth, int textureHeight, int textureOffset)
	{
		BuildFluidRect(mesh, width, height, textureWidth, textureHeight, new RectOffset(textureOffset, textureOffset, textureOffset, textureOffset));
	}

	/// <summary>
	/// Indices into the 4x4 grid numbered row by row from the bottom-left, index = row * 4 +
	/// column; each of the nine cells is split into two triangles.
	/// </summary>
	private static int[] triangles = 
	{
		0, 4, 5, // 0
		0, 5, 1, // 1

		1, 5, 6, // 2
		1, 6, 2, // 3

		2, 6, 7, // 4
		2, 7, 3, // 5

		4, 8, 9, // 6
		4, 9, 5, // 7

		5, 9, 10, // 8
		5, 10, 6, // 9

		6, 10, 11, // 10
		6, 11, 7, // 11

		8, 12, 13, // 12
		8, 13, 9, // 13

		9, 13, 14, // 14
		9, 14, 10, // 15

		10, 14, 15, // 16
		10, 15, 11, // 17
	};

	private static Vector3[] vertices = new Vector3[16];
	private static Vector2[] uvs = new Vector2[16];

	public static void BuildFluidRect(this Mesh mesh, float width, float height, int textureWidth, int textureHeight, RectOffset textureOffset)
	{
		mesh.Clear();
		Vector3 size = new Vector3(width, height, 0f);
		float halfWidth = size.x / 2f;
		float halfHeight = size.y / 2f;
		// Borders are used directly as mesh units; for width 100 with left and right 10 the
		// columns fall at -50, -40, 40 and 50.
		float x0 = -halfWidth;
		float y0 = -halfHeight;
		float x1 = x0 + textureOffset.left;
		float y1 = y0 + textureOffset.bottom;
		float x2 = halfWidth - textureOffset.right;
		float y2 = halfHeight - textureOffset.top;
		float x3 = halfWidth;
		float y3 = halfHeight;
		vertices[0] = new Vector3(x0, y0);
		vertices[1] = new Vector3(x1, y0);
		vertices[2] = new Vector3(x2, y0);
		vertices[3] = new Vector3(x3, y0);
		vertices[4] = new Vector3(x0, y1);
		vertices[5] = new Vector3(x1, y1);
		vertices[6] = new Vector3(x2, y1);
		vertices[7] = new Vector3(x3, y1);
		vertices[8] = new Vector3(x0, y2);
		vertices[9] = new Vector3(x1, y2);
		vertices[10] = new Vector3(x2, y2);
		vertices[11] = new Vector3(x3, y2);
		vertices[12] = new Vector3(x0, y3);
		vertices[13] = new Vector3(x1, y3);
		vertices[14] = new Vector3(x2, y3);
		vertices[15] = new Vector3(x3, y3);

		// Example: left and right borders of 16 on a 64-pixel-wide texture give u0 = 0.25 and u1 =
		// 0.75.
		float u0 = (float)textureOffset.left / (float)textureWidth;
		float v0 = (float)textureOffset.bottom / (float)textureHeight;
		float u1 = 1f - (float)textureOffset.right / (float)textureWidth;
		float v1 = 1f - (float)textureOffset.top / (float)textureHeight;

		uvs[0] = new Vector2(0f, 0f);
		uvs[1] = new Vector2(u0, 0f);
		uvs[2] = new Vector2(u1, 0f);
		uvs[3] = new Vector2(1f, 0f);
		uvs[4] = new Vector2(0f, v0);
		uvs[5] = new Vector2(u0, v0);
		uvs[6] = new Vector2(u1, v0);
		uvs[7] = new Vector2(1f, v0);
		uvs[8] = new Vector2(0f, v1);
		uvs[9] = new Vector2(u0, v1);
		uvs[10] = new Vector2(u1, v1);
		uvs[11] = new Vector2(1f, v1);
		uvs[12] = new Vector2(0f, 1f);
		uvs[13] = new Vector2(u0, 1f);
		uvs[14] = new Vector2(u1, 1f);
		uvs[15] = new Vector2(1f, 1f);


		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.triangles = triangles;
		// Normals and bounds are recomputed only after triangles are set, as both depend on the
		// final geometry.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
	}
}
