/*
 * Builds procedural Unity meshes centred on the origin: a UV sphere with normals and texture
 * coordinates, and an eight-vertex box with triangles only. Each method fills vertex arrays first,
 * then index arrays that refer to those vertices, assigns them to a new Mesh and recalculates its
 * bounds.
 */
using UnityEngine;

public static class MeshUtils
{
    public static Mesh GetSphere(float radius)
    {
        // http://wiki.unity3d.com/index.php/ProceduralPrimitives
        #region Vars

        int longitudes = 24;
        int latitudes = 16;
        // Vertices Data
        Vector3[] vertices = new Vector3[(longitudes + 1) * latitudes + 2];
        float polar = Mathf.PI;
        float delta = Mathf.PI * 2.0f;
        #endregion

        // Vertex layout: index 0 is the north pole, then 16 rings of 25 vertices each, then the
        // south pole last, giving 25*16+2 = 402 vertices.
        vertices[0] = Vector3.up * radius;

        for (int lat = 0; lat < latitudes; lat++)
        {
            // Ring angles step away from the pole by PI/17, so rings sit at 1/17 to 16/17 of PI
            // and never on a pole.
            float a1 = polar * (lat + 1) / (latitudes + 1);
            float sin1 = Mathf.Sin(a1);
            float cos1 = Mathf.Cos(a1);

            for (int lon = 0; lon <= longitudes; lon++)
            {
                // The 25th vertex of each ring repeats the first position (angle 0) so it can
                // carry u = 1 and close the texture seam.
                float a2 = delta * (lon == longitudes ? 0 : lon) / longitudes;
                float sin2 = Mathf.Sin(a2);
                float cos2 = Mathf.Cos(a2);
                vertices[lon + lat * (longitudes + 1) + 1] = new Vector3(sin1 * cos2, cos1, sin1 * sin2) * radius;
            }
        }
        vertices[vertices.Length - 1] = Vector3.up * -radius;
        // Normales
        Vector3[] normales = new Vector3[vertices.Length];
        // Because the sphere is centred on the origin, each position scaled to unit length is its
        // outward normal.
        for (int n = 0; n < vertices.Length; n++)
            normales[n] = vertices[n].normalized;


        //UVs
        Vector2[] uvs = new Vector2[vertices.Length];
        uvs[0] = Vector2.up;
        uvs[uvs.Length - 1] = Vector2.zero;
        // v falls from 1 at the north pole to 0 at the south; u runs from 0 to 1 around each ring.
        for (int lat = 0; lat < latitudes; lat++)
            for (int lon = 0; lon <= longitudes; lon++)
                uvs[lon + lat * (longitudes + 1) + 1] = new Vector2((float)lon / longitudes, 1f - (float)(lat + 1) / (latitudes + 1));


        #region Triangles
        int nbFaces = vertices.Length;
        int nbTriangles = nbFaces * 2;
        int nbIndexes = nbTriangles * 3;
        int[] triangles = new int[nbIndexes];

        //Top Cap
        int i = 0;
        for (int lon = 0; lon < longitudes; lon++)
        {
            // Top cap: each fan triangle joins two neighbouring vertices of the first ring to the
            // north pole at index 0.
            triangles[i++] = lon + 2;
            triangles[i++] = lon + 1;
            triangles[i++] = 0;
        }

        //Middle
        for (int lat = 0; lat < latitudes - 1; lat++)
        {
            for (int lon = 0; lon < longitudes; lon++)
            {
                // current and next are the same longitude on this ring and the ring below; the two
                // triangles fill the quad between them.
                int current = lon + lat * (longitudes + 1) + 1;
                int next = current + longitudes + 1;

                triangles[i++] = current;
                triangles[i++] = current + 1;
                triangles[i++] = next + 1;

                triangles[i++] = current;
                triangles[i++] = next + 1;
                triangles[i++] = next;
            }
        }

        //Bottom Cap
        for (int lon = 0; lon < longitudes; lon++)
        {
            // Bottom cap: the last ring occupies indices 376 to 400; for lon 0 this gives triangle
            // (401, 399, 400) to the south pole.
            triangles[i++] = vertices.Length - 1;
            triangles[i++] = vertices.Length - (lon + 2) - 1;
            triangles[i++] = vertices.Length - (lon + 1) - 1;
        }
        #endregion

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.normals = normales;
        mesh.uv = uvs;
        mesh.triangles = triangles;

        mesh.RecalculateBounds();

        return mesh;
    }

    public static Mesh GetCube(float xSize, float ySize, float zSize)
    {
        // http://wiki.unity3d.com/index.php/ProceduralPrimitives

        Vector3[] vertices = new Vector3[8];
        for (int i = 0; i < 8; i++)
            vertices[i] = new Vector3((i % 2) * xSize - xSize * 0.5f, (i / 4) * ySize - ySize * 0.5f, ((i / 2) % 2) * zSize - zSize * 0.5f);

        int[] triangles = new int[] {
		    //Top
			    1, 0, 4,
				4, 5, 1,
			//Left
				2, 6, 4,
				4, 0, 2,
			//Front
				3, 7, 6,
				6, 2, 3,
			//Right
				5, 7, 3,
				3, 1, 5,
			//Back
				6, 7, 5,
				5, 4, 6,
			//Bottom
				2, 0, 1,
				1, 3, 2,
		};

        Mesh mesh = new Mesh();
        mesh.vertices = vertices;
        // No normals or UVs are assigned; the six faces share the eight corner vertices through
        // these twelve triangles.
        mesh.triangles = triangles;
        mesh.RecalculateBounds();

        return mesh;
    }
}
