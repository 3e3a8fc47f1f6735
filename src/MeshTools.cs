/*
 * Builds flat grid meshes, each returned as a new GameObject with a MeshFilter and MeshRenderer.
 * The three plane builders share one algorithm. They lay out (widthSegments+1) ×
 * (heightSegments+1) vertices row by row with UVs spanning 0 to 1, then split each cell into two
 * triangles that index those rows. They differ only in vertex placement: centered in XY, centered
 * in the XZ plane with axes swapped, or starting at the origin in XY. MakeSprite loads a texture
 * and material from Resources and sizes a one-cell centered plane to the texture's aspect ratio.
 */
using UnityEngine;

internal static class MeshTools {
    /// <summary>
    /// Zero segments makes the float scale and UV factors infinite, giving unusable positions.
    /// </summary>
    public static GameObject makePlane(float width, float height, int widthSegments, int heightSegments) {

        int h = heightSegments;
        // w counts vertices per row, one more than cells, and hh counts vertex rows; for 2 × 1
        // segments this gives w = 3, hh = 2, 6 vertices and 12 triangle indices.
        int w = widthSegments + 1;
        int hh = h + 1;
        // Each cell takes two triangles of three indices, hence six per cell.
        int numTriangles = (widthSegments * h) * 6;
        int numVertices = (w) * (hh);
        Vector3[] vertices = new Vector3[numVertices];
        Vector2[] uvs = new Vector2[numVertices];
        int[] triangles = new int[numTriangles];

        int index = 0;

        float uvFactorX = 1.0f / widthSegments;
        float uvFactorY = 1.0f / h;
        float scaleX = width / widthSegments;
        float scaleY = height / h;

        GameObject mp = new GameObject("MeshTools.MakePlane");
        Mesh m = new Mesh();
        mp.AddComponent(typeof(MeshFilter));
        mp.AddComponent(typeof(MeshRenderer));

        // Vertices are written row-major, so grid point (x, y) sits at index y × w + x, which the
        // triangle indices rely on.
        for (float y = 0.0f; y < hh; y++) {
            for (float x = 0.0f; x < w; x++) {
                // Subtracting half the size centers the plane: width 2 with 2 segments puts vertex
                // x at −1, 0 and 1.
                vertices[index] = new Vector3((x * scaleX - width / 2), (y * scaleY - height / 2), 0.0f);
                uvs[index++] = new Vector2(x * uvFactorX, y * uvFactorY);
            }
        }

        //now build triangles from quads
        index = 0;
        for (int yy = 0; yy < h; yy++) // for each row
        {
            for (int xx = 0; xx < widthSegments; xx++) // for each cell on that row
            {
                // First triangle is bottom-left, top-left, bottom-right; second is top-left,
                // top-right, bottom-right. This is clockwise when seen from negative Z, which
                // Unity renders as the front face.
                triangles[index] = (yy * w) + xx;
                triangles[index + 1] = ((yy + 1) * w) + xx;
                triangles[index + 2] = (yy * w) + xx + 1;

                triangles[index + 3] = ((yy + 1) * w) + xx;
                triangles[index + 4] = ((yy + 1) * w) + xx + 1;
                triangles[index + 5] = (yy * w) + xx + 1;
                index += 6;
            }
        }
        // Vertices are assigned before triangles because Unity checks triangle indices against the
        // mesh's current vertex count.
        m.vertices = vertices;
        m.triangles = triangles;
        m.uv = uvs;
        // Normals are computed only after triangles exist, since they derive from the faces.
        m.RecalculateNormals();
        MeshFilter meshFilter = mp.GetComponent(typeof(MeshFilter)) as MeshFilter;
        meshFilter.mesh = m;

        return mp;
    }

  public static GameObject makeZPlane(float width, float height, int widthSegments, int heightSegments) {

        int h = heightSegments;
        int w = widthSegments + 1;
        int hh = h + 1;
        int numTriangles = (widthSegments * h) * 6;
        int numVertices = (w) * (hh);
        Vector3[] vertices = new Vector3[numVertices];
        Vector2[] uvs = new Vector2[numVertices];
        int[] triangles = new int[numTriangles];

        int index = 0;

        float uvFactorX = 1.0f / widthSegments;
        float uvFactorY = 1.0f / h;
        float scaleX = width / widthSegments;
        float scaleY = height / h;

        GameObject mp = new GameObject("MeshTools.MakeZPlane");
        Mesh m = new Mesh();
        mp.AddComponent(typeof(MeshFilter));
        mp.AddComponent(typeof(MeshRenderer));

        for (float y = 0.0f; y < hh; y++) {
            for (float x = 0.0f; x < w; x++) {
                // Grid x runs along world Z and grid y along world X with Y fixed at 0, so width
                // spans Z and height spans X.
                vertices[index] = new Vector3((y * scaleY - height / 2), 0.0f, (x * scaleX - width / 2));
                uvs[index++] = new Vector2(x * uvFactorX, y * uvFactorY);
            }
        }

        //now build triangles from quads
        index = 0;
        for (int yy = 0; yy < h; yy++) // for each row
        {
            for (int xx = 0; xx < widthSegments; xx++) // for each cell on that row
            {
                // Same index pattern as makePlane; only the vertex positions differ.
                triangles[index] = (yy * w) + xx;
                triangles[index + 1] = ((yy + 1) * w) + xx;
                triangles[index + 2] = (yy * w) + xx + 1;

                triangles[index + 3] = ((yy + 1) * w) + xx;
                triangles[index + 4] = ((yy + 1) * w) + xx + 1;
                triangles[index + 5] = (yy * w) + xx + 1;
                index += 6;
            }
        }
        m.vertices = vertices;
        m.triangles = triangles;
        m.uv = uvs;
        m.RecalculateNormals();
        MeshFilter meshFilter = mp.GetComponent(typeof(MeshFilter)) as MeshFilter;
        meshFilter.mesh = m;

        return mp;
    }

    public static GameObject makePlaneNotCentered(float width, float height, int widthSegments, int heightSegments) {

        int h = heightSegments;
        int w = widthSegments + 1;
        int hh = h + 1;
        int numTriangles = (widthSegments * h) * 6;
        int numVertices = (w) * (hh);
        Vector3[] vertices = new Vector3[numVertices];
        Vector2[] uvs = new Vector2[numVertices];
        int[] triangles = new int[numTriangles];

        int index = 0;

        float uvFactorX = 1.0f / widthSegments;
        float uvFactorY = 1.0f / h;
        float scaleX = width / widthSegments;
        float scaleY = height / h;

        GameObject mp = new GameObject("MeshTools.MakePlaneNotCentered");
        Mesh m = new Mesh();
        mp.AddComponent(typeof(MeshFilter));
        mp.AddComponent(typeof(MeshRenderer));

        for (float y = 0.0f; y < hh; y++) {
            for (float x = 0.0f; x < w; x++) {
                // No centering offset is applied, so the mesh extends from the origin to (width,
                // height) and the pivot sits at the bottom-left corner.
                vertices[index] = new Vector3(x * scaleX, y * scaleY, 0);
                uvs[index++] = new Vector2(x * uvFactorX, y * uvFactorY);
            }
        }

        //now build triangles from quads
        index = 0;
        for (int yy = 0; yy < h; yy++) // for each row
        {
            for (int xx = 0; xx < widthSegments; xx++) // for each cell on that row
            {
                triangles[index] = (yy * w) + xx;
                triangles[index + 1] = ((yy + 1) * w) + xx;
                triangles[index + 2] = (yy * w) + xx + 1;

                triangles[index + 3] = ((yy + 1) * w) + xx;
                triangles[index + 4] = ((yy + 1) * w) + xx + 1;
                triangles[index + 5] = (yy * w) + xx + 1;
                index += 6;
            }
        }
        m.vertices = vertices;
        m.triangles = triangles;
        m.uv = uvs;
        m.RecalculateNormals();
        MeshFilter meshFilter = mp.GetComponent(typeof(MeshFilter)) as MeshFilter;
        meshFilter.mesh = m;

        return mp;
    }

    public static GameObject MakeSprite(string name, string texturePath, string materialPath, float baseSize) {
        // Resources.Load returns null when nothing is found at the path, and then reading the
        // texture's height throws.
        Texture userTexture = Resources.Load(texturePath, typeof(Texture)) as Texture;
        Material userTextureMaterial = (Material)Resources.Load(materialPath, typeof(Material));

        // Height follows the texture aspect: a 512 × 256 texture gives 0.5, so baseSize 10 yields
        // a 10 × 5 plane.
        float textureScale = (float)userTexture.height / (float)userTexture.width;
        float width = baseSize;
        float height = width * textureScale;

        GameObject planeObj = makePlane(width, height, 1, 1);
        planeObj.name = name;

        // Reading Renderer.material gives this renderer its own material instance, so the
        // mainTexture set next does not change the shared asset.
        planeObj.GetComponent<Renderer>().material = userTextureMaterial;
        planeObj.GetComponent<Renderer>().material.mainTexture = userTexture;

        return planeObj;
    }

}
