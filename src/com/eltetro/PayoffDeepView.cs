/*
 * Builds a 10×10 grid of glowing, randomly shaped sprites that fills the camera view and lights up
 * whichever sprites lie under the mouse. All textures in one resource folder are loaded first, and
 * each cell gets a random one. Every cell becomes a GlowDude that starts on a circle around the
 * world origin and is given its grid cell as its initial position. Each cell also stores its own
 * index, its eight neighbour indices (−1 where off-grid) and this view as its controller. Update
 * hit-tests the mouse against every renderer's bounds each frame, calling fireStimulus on hits and
 * deActivate on the rest.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.eltetro
{

	public class PayoffDeepView : strange.extensions.mediation.impl.EventView
	{
		private string texturepath = "puzzles/deep/textures";

		List<GlowDude>      gridItems;
		List<Vector2>       gridModel;
		GameObject          gridHolder;
		List<Texture>       textureHolder;
		int                 gridWidth;
		/// <summary>
		/// Grey level of the glow colour each sprite starts with.
		/// </summary>
		float 				restglow = 0.5f;

		public PayoffDeepView(){}

		protected override void Start()
		{
			base.Start();

			loadTextures();

			// Textures must be loaded before makeGrid, which picks from textureHolder for every
			// cell.
			makeGrid (10, 10);
		}

		void loadTextures()
		{
			// Every asset in the folder is cast to Texture, so the folder may only hold textures.
			Object[] textures = Resources.LoadAll (texturepath);
			textureHolder = new List<Texture> ();
			for(int i=0; i<textures.Length; ++i)
			{
				textureHolder.Add((Texture)textures[i]);
			}
		}

		void makeGrid(int width, int height)
		{	
			gridWidth = width;

			gridHolder = new GameObject ("animalGrid");
			gridHolder.transform.parent = transform;

			gridItems = new List<GlowDude> ();
			// The grid spans the orthographic view exactly. For example, size 5 and aspect 1.6
			// give a 16×10 area and 1.6×1.0 cells.
			float gridScreenHeight = 2 * GameBoardCamera.main.orthographicSize;
			float gridScreenWidth = gridScreenHeight * GameBoardCamera.main.aspect;
			float boxSizeWidth = gridScreenWidth / width;
			float boxSizeHeight = gridScreenHeight / height;

			Vector2 gridOrigin = new Vector2 (GameBoardCamera.main.transform.position.x - gridScreenWidth / 2f, GameBoardCamera.main.transform.position.y - gridScreenHeight / 2f);

			for (int row = 0; row < height; ++row) 
			{
				for (int column = 0; column < width; ++column) 
				{
					
					Texture t = textureHolder [Random.Range (0, textureHolder.Count)];
					float aspectRatio = ((float)t.height / (float)t.width);
					// The sprite width is 0.75 to 1.25 of a cell width, so neighbours can overlap.
					// The height keeps the texture's aspect ratio.
					float p = 0.75f * boxSizeWidth + 0.5f * boxSizeWidth * Random.Range (0f, 1f);
					GameObject glowDot = MeshTools.makePlane (p, p * aspectRatio, 2, 2);
					MeshFilter meshFilter = glowDot.GetComponent<MeshFilter> ();
					Vector3[] vertices = meshFilter.mesh.vertices;
					// Each vertex is shifted by up to 10% of the size in x and y, which flattens
					// it to z = 0 and gives each sprite an irregular outline.
					float theta = p * 0.1f;
					for (int i = 0; i < vertices.Length; i++) {
						Vector3 v = vertices [i];
						vertices [i] = new Vector3 (v.x + theta * Random.Range (-1, 1f), v.y + theta * Random.Range (-1, 1f), 0f);
					}
					meshFilter.mesh.vertices = vertices;
					
					// Accessing renderer.material gives each sprite its own material copy, so the
					// texture and glow colour set next are per sprite.
					glowDot.GetComponent<Renderer>().material = (Material)Resources.Load ("materials/cheapglow");
					glowDot.GetComponent<Renderer>().material.mainTexture = t;
					glowDot.GetComponent<Renderer>().material.SetFloat("_blurAmount",0.015f);
					glowDot.GetComponent<Renderer>().material.SetColor("_GlowColor",new Color(restglow,restglow,restglow,1f));
					
					// Target is the cell centre with row 0 at the bottom. With the example cells,
					// column 0 row 0 sits 0.8 right and 0.5 up from the bottom-left corner.
					Vector3 pos = new Vector3(gridOrigin.x + boxSizeWidth/2f + boxSizeWidth * column  , gridOrigin.y + boxSizeHeight/2f + boxSizeHeight * row ,0f);
		
					float r = Random.Range (0f, 2f);
					// Start radius is half the view's diagonal (about 9.43 in the example). The
					// random angle r·π covers the full circle, centred on the world origin rather
					// than the camera.
					float diagLength = Mathf.Sqrt ((gridScreenWidth * gridScreenWidth) / 4f + (gridScreenHeight * gridScreenHeight) / 4f);
					float xpos = diagLength * Mathf.Sin ((r * Mathf.PI));
					float ypos = diagLength * Mathf.Cos ((r * Mathf.PI));

					glowDot.transform.position = new Vector3((xpos),(ypos),0);
					glowDot.transform.rotation = Quaternion.Euler(0,0,360*Random.Range(0f,1f));

					glowDot.transform.parent = gridHolder.transform;

					GlowDude gd = (GlowDude)glowDot.AddComponent (typeof(GlowDude));
					gd.setInitPos (pos);
					gd.setupMorphTarget ();
					// Items are added in row-major order, so the count before adding equals
					// gridToArrayPos(column, row).
					gd.arrayPos = gridItems.Count;
					gd.GridPos = new Vector2 ((float)column, (float)row);

					// With width 10, column 3 row 2 is index 23, and its left neighbour is 22.
					// Rows below 0 or above the last row are handled by the checks that follow.
					int up_left = gridToArrayPos (column - 1, row - 1);
					int left = gridToArrayPos (column - 1, row);
					int down_left = gridToArrayPos (column - 1, row + 1);
					int above = gridToArrayPos (column, row - 1);
					int below = gridToArrayPos (column, row + 1);
					int up_right = gridToArrayPos (column + 1, row - 1);
					int right = gridToArrayPos (column + 1, row);
					int down_right = gridToArrayPos (column + 1, row + 1);

					//left or up == out of bounds

					if ((column - 1) < 0) 
					{
						up_left = -1;
						left = -1;
						down_left = -1;
					}

					// Row − 1 is the cell one step lower in world y, since row 0 is at the bottom.
					if ((row - 1) < 0) 
					{
						up_left = -1;
						above = -1;
						up_right = -1;
					}

					//right or down == out of bounds
					if ((column + 1) >= width) 
					{
						up_right = -1;
						right = -1;
						down_right = -1;
					}

					if ((row + 1) >= height) 
					{
						down_left = -1;
						below = -1;
						down_right = -1;
					}

					// Fixed order of neighbour slots, with −1 meaning no neighbour.
					int[] neighbors = { up_left, left, down_left, above, below, up_right, right, down_right };

					gd.neighbors = neighbors;
					gd.controller = this;
					gridItems.Add (gd);
				}
			}
			
		}
		public GlowDude getGridItem(int pos)
		{

			// Valid indices are 0 to 99, so a −1 neighbour must not be passed here.
			return gridItems [pos];
		}
		void Update()
		{
			Vector3 currentMousePos = GameBoardCamera.main.ScreenToWorldPoint (Input.mousePosition);
			for (int i = 0; i < gridItems.Count; ++i) {
				GlowDude gd = gridItems [i];
				// Bounds checks are strict, and every sprite whose box contains the point fires,
				// so overlapping sprites can fire together.
				if (currentMousePos.x > gd.GetComponent<Renderer> ().bounds.min.x) {

					if (currentMousePos.x < gd.GetComponent<Renderer> ().bounds.max.x) {

						if (currentMousePos.y > gd.GetComponent<Renderer> ().bounds.min.y) {

							if (currentMousePos.y < gd.GetComponent<Renderer> ().bounds.max.y) {

								gd.fireStimulus ();

								continue;
							}
						}
					}
				}
				gd.deActivate ();
			}
		}

		int gridToArrayPos(int gridx, int gridy)
		{
			// Row-major index: row × gridWidth + column.
			int pos = (gridy * gridWidth) + gridx;
			return pos;
		}
			

	}
}
