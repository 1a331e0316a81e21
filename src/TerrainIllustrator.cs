using LibraMage;
using LibraMage.Results;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///
/// THIS SCRIPT IS RESPONSIBLE FOR ILLUSTRATING THE TERRAIN IN A PARALLAXED FASHION (I.E. WIDER AT THE TOP AND NARROWER AT THE BOTTOM)
/// IT ILLUSTRATES LAYERS UPON LAYERS TO PRODUCE THE ILLUSTRATION OF THE TERRAIN
///
/// </summary>
public class TerrainIllustrator : MonoBehaviour
{
	#region Constants
	public const float FIRST_LAYER_DEPTH = 0f;
	public const float SECOND_LAYER_DEPTH = 0.04f;
	public const float THIRD_LAYER_DEPTH = 0.2f;
	public const float FOURTH_LAYER_DEPTH = 1.2f;
	public const float FIFTH_LAYER_DEPTH = 2.4f;
	public const float BOTTOM_LIMIT = -100f;
    #endregion

    #region Fields
    public static TerrainIllustrator Instance;

	/// <summary>
	/// This is the bottom edge of a camera at y = 0; orthographicSize is half the view height. For
	/// example, a size of 5 gives -10.
	/// </summary>
	public float CAMERA_BOTTOM_LIMIT;

	public Material material;
	public GameObject terrainContainer;
	public GameObject illustrationLayerPrefab;

	private Mesh lastGeneratedMesh;
	private Layer[] layers;
	private Vector2[][] terrainVerts;
	private bool isNotFirstMountain;
	private List<Mesh> startingPlatformMeshes;
    /// <summary>
    /// The value set here is overwritten by UnityAutoTuneManager in Awake.
    /// </summary>
    private int NUM_VERTS_ON_CORNERS = 10;
	private float cornerRadius = 0.67f;
    #endregion

    #region Properties
    public List<Mesh> StartingPlatformMeshes { get => startingPlatformMeshes; }
    #endregion

    #region Initialization
    private void Awake()
	{
		Instance = this;
		CAMERA_BOTTOM_LIMIT = -Camera.main.orthographicSize * 2;
        NUM_VERTS_ON_CORNERS = UnityAutoTuneManager.Instance.NumVertsOnCorners;
    }

	public void InitializeIllustration()
	{
		ConfigureColors();
		// The next mountain drawn is treated as the first, so its first points get no left-corner
		// slant.
		isNotFirstMountain = false;
		// Stops any mountain still being drawn, so it cannot write to terrainVerts after the
		// reset.
		StopAllCoroutines();
	}

	/// <summary>
	/// ConfigureColors must run before any drawing, because it creates the layers array that every
	/// illustrate call reads.
	/// </summary>
	public void ConfigureColors()
	{
		ColorScheme colors = ThemeManager.Instance.ColorScheme;

		layers = new Layer[5];

		Layer L = new Layer();
		L.depth = FIRST_LAYER_DEPTH;
		L.color = colors.TerrainFirstColor;
		// Layers 0 and 1 sit slightly behind the container (+z), while the deeper layers sit in
		// front of it (-1, -2, -3).
		L.zIndex = terrainContainer.transform.position.z + 0.05f;
		L.layerIndex = 0;
		layers[0] = L;

		L = new Layer();
		L.depth = SECOND_LAYER_DEPTH;
		L.color = colors.TerrainSecondColor;
		L.zIndex = terrainContainer.transform.position.z + SECOND_LAYER_DEPTH;
		L.layerIndex = 1;
		layers[1] = L;

		L = new Layer();
		L.depth = THIRD_LAYER_DEPTH;
		L.color = colors.TerrainThirdColor;
		L.zIndex = terrainContainer.transform.position.z - 1f;
		L.layerIndex = 2;
		layers[2] = L;

		L = new Layer();
		L.depth = FOURTH_LAYER_DEPTH;
		L.color = colors.TerrainFourthColor;
		L.zIndex = terrainContainer.transform.position.z - 2f;
		L.layerIndex = 3;
		layers[3] = L;

		L = new Layer();
		L.depth = FIFTH_LAYER_DEPTH;
		L.color = colors.TerrainFifthColor;
		L.zIndex = terrainContainer.transform.position.z - 3f;
		L.layerIndex = 4;
		layers[4] = L;
	}
    #endregion

    #region Mountain Illustration
    public void IllustrateMountain(Mountain mountain, float[] abscissas, float[] ordinates, float peakOrdinate, bool illustrateImmediately = false)
	{
		StartCoroutine(IllustrateMountainCoroutine(mountain, abscissas, ordinates, peakOrdinate, illustrateImmediately));
	}

	/// <summary>
	/// For each point, one vertex per layer is built, each shifted down by that layer's depth and
	/// sideways along a slant. This gives the wider-at-top, narrower-at-bottom bands.
	/// </summary>
	private IEnumerator IllustrateMountainCoroutine(Mountain mountain, float[] abscissas, float[] ordinates, float peakOrdinate, bool illustrateImmediately)
	{
		// Both arrays must have the same length; at least three points are needed for the corner
		// code below.
		if (abscissas.Length != ordinates.Length) throw new Exception("Exception: Abscissas and ordinates arrays must have the same length.");

		// Get the number of points to illustrate
		int numPoints = abscissas.Length;

		// Get the vertices of the terrain
		terrainVerts = new Vector2[numPoints][];
		for (int i = 0; i < numPoints; i++)
		{
			// Specify the array length
			terrainVerts[i] = new Vector2[layers.Length];

			// The main point of the terrain (will be passed by reference in cases when there is no parallax, i.e the first layer)
			Vector2 point = new Vector2(abscissas[i], ordinates[i]);

			float angle = 0f;
			// A mountain that follows another slants its first two points at a fixed angle so its
			// left edge meets the one before.
			if (i <= 1 && isNotFirstMountain)
			{ // If the point is on the top left corner
				angle = 1.13446f;
			}
			else if (i > 0 && i < numPoints - 2)
			{ // if the point is in the middle of other points

				Vector2 p0 = new Vector2(abscissas[i - 1], ordinates[i - 1]);
				Vector2 p2 = new Vector2(abscissas[i + 1], ordinates[i + 1]);
				// Calculate the angles and mirror the points of the bisectors
				Vector2 p0p1 = p0 - point;
				Vector2 p2p1 = p2 - point;

				// Averaging the two neighbour directions gives the bisector direction; only its
				// quadrant is used below.
				float bisectorAngle = (Mathf.Atan2(p0p1.y, p0p1.x) + Mathf.Atan2(p2p1.y, p2p1.x)) / 2;

				// Deal with the case of the bisecting angle being zero (super sharp edge)
				// The below logic is separated into two mathemaical expressions (abs. value for two cases)
				int sign;
				// Case 1: The bisecting angle is negative (i.e. in the 3rd or 4th quadrant), but greater than -PI/2 (i.e. in the 4th quadrant)
				// Case 2: The bisecting angle is positive and greater than PI/2 (i.e. in the 2nd quadrant)
				if (Mathf.Abs(bisectorAngle) < Mathf.PI / 2 && bisectorAngle < 0 || Mathf.Abs(bisectorAngle) > Mathf.PI / 2 && bisectorAngle > 0)
				{
					sign = 1;
				}
				else
				{
					sign = -1;
				}

				// Middle points slant 45 degrees left or right, depending on which side the
				// bisector falls.
				angle = (Mathf.PI / 4) * sign;

			}
			else if (i >= numPoints - 2)
			{ // if the point is on the top right corner
				angle = -1.13446f;
			}

			for (int j = 0; j < layers.Length; j++)
			{
				// Get the linear and z-parallax multiplier
				float m = ((mountain.Type == Mountain.MountainType.Normal && j > 2) || mountain.Type == Mountain.MountainType.Initial) && Mathf.Abs(ordinates[i] - peakOrdinate) <= 0.01f ? 0.25f : 1f;

				// Calculate the abscissa
				float x = point.x + Mathf.Tan(angle * m) * layers[j].depth;
				// Calculate the ordinate
				float y = point.y - layers[j].depth;
				// Store the point
				terrainVerts[i][j] = new Vector2(x, y);
			}
		}

		// After all the vertices were chosen, it is time to generate the mesh
		List<Mesh> meshes = new List<Mesh>();

		// Loop through all the layers
		for (int i = 0; i < layers.Length; i++)
		{
			// Instantiate a "illustration" GameObject
			GameObject newLayer = Instantiate(illustrationLayerPrefab, terrainContainer.transform);
			newLayer.name = "Layer" + i;

			// Changing the z-Index on a duplicate of a the current layer's z component (to prevent updating the layer z-index)

			Vector3 position = newLayer.transform.position;
			position.z = layers[i].zIndex;
			newLayer.transform.position = position;

			// Add the mesh filter
			MeshFilter meshFilter = newLayer.AddComponent<MeshFilter>();

			// Create the mesh
			if (illustrateImmediately)
			{
				GenerateMesh(layers[i], numPoints);
			}
			else
			{
				// Slow builds spread mesh building across frames; fast builds run it all at once.
				yield return StartCoroutine(GenerateMeshCoroutine(layers[i], numPoints, illustrateImmediately));
			}

			// Add the mesh to the mesh filter
			meshes.Add(lastGeneratedMesh);
			meshFilter.mesh = lastGeneratedMesh;

			// Add the mesh renderer
			MeshRenderer meshRenderer = newLayer.AddComponent<MeshRenderer>();

			// Assign the new material
			Material material = new Material(Shader.Find("Unlit/TerrainIllustratorShader"));
			meshRenderer.material = material;

			if (!illustrateImmediately)
			{
				yield return null;
			}
		}

		// Store the generated meshes in the mountain for future operations
		mountain.Meshes = meshes;

		// Set only when every layer has been built; a mountain stopped partway leaves the flag
		// unchanged.
		isNotFirstMountain = true;
	}

	/// <summary>
	/// Builds one layer as a strip of columns down to BOTTOM_LIMIT, with each inner point rounded
	/// by an arc of cornerRadius.
	/// </summary>
	private void GenerateMesh(Layer layer, int numPoints)
	{
		// Create a mesh
		Mesh mesh = new Mesh();

		#region Triangles

		// Generate the vertices of the shape
		List<Vector3> verts = new List<Vector3>();
		List<int> tris = new List<int>();

		// Adding the first three vertices, which is a triangle on the beginning
		verts.Add(new Vector3(terrainVerts[0][layer.layerIndex].x, terrainVerts[0][layer.layerIndex].y - layer.depth));

        // Since the beginnin point is not circular, do not pass it through the tangent calculation function, simply include
        verts.Add(Vector3.zero);

		verts.Add(new Vector3(terrainVerts[0][layer.layerIndex].x, BOTTOM_LIMIT));

		// Each inner point adds NUM_VERTS_ON_CORNERS + 4 vertices: two tangent points, the arc
		// between them and two bottom points.
		for (int i = 1; i < numPoints - 1; i++)
		{
			//--------------------------------------------- GENERATING THE EDGE CONVEXITY ------------------------------------------------
			// Beginning Point
			Vector2 P1 = new Vector2(terrainVerts[i][layer.layerIndex].x, terrainVerts[i][layer.layerIndex].y - layer.depth);

			// Previous terrain point
			Vector2 P0 = new Vector2(terrainVerts[i - 1][layer.layerIndex].x, terrainVerts[i - 1][layer.layerIndex].y - layer.depth);

			// Next terrain point
			Vector2 P2 = new Vector2(terrainVerts[i + 1][layer.layerIndex].x, terrainVerts[i + 1][layer.layerIndex].y - layer.depth);


			// Get a circle whose center is somewhere in the angle bisecting the middle point, and is tangent to the two lines
			TangentCircleResult tanCirRes = LibraMageUtils.GetCircleTangentToTwoLines(P1, P0, P2, cornerRadius);
			P0 = tanCirRes.FirstIntersectionPoint;
			P2 = tanCirRes.SecondIntersectionPoint;
			Vector2 C = tanCirRes.Circle.Center;

			// Calculate the angle used for this terrain point along the x axis
			// Calculate the two angles to be used in circumscribing the circle
			Vector2 CP0 = P0 - C, CP2 = P2 - C;

            // Clip floating point errors with magnitude closer to zero than 0.01 (for which milimiter precision is maintained)
            if (Mathf.Abs(CP0.x) <= 0.01f) CP0.x = 0;
            if (Mathf.Abs(CP0.y) <= 0.01f) CP0.y = 0;
            if (Mathf.Abs(CP2.x) <= 0.01f) CP2.x = 0;
            if (Mathf.Abs(CP2.y) <= 0.01f) CP2.y = 0;

            // The start angle, which is the angle that is more clock-wise, ranges from (0 -> 2PI)
			float CP0Angle = NormalizeAngle(Mathf.Atan2(CP0.y, CP0.x));

			// The end angle, which is the angle that is more anti-clock-wise, ranges from (0 to 2PI)
			float CP2Angle = NormalizeAngle(Mathf.Atan2(CP2.y, CP2.x));

			// The difference to use the angle of the next point:
			float angleIncrement = (CP2Angle - CP0Angle) / (NUM_VERTS_ON_CORNERS + 1);

			// 		Add - the first tangent point
			verts.Add(new Vector3(P0.x, P0.y));

			for (int j = 0; j < NUM_VERTS_ON_CORNERS; j++)
			{
				verts.Add(new Vector3(C.x + cornerRadius * Mathf.Cos(CP0Angle + angleIncrement * (j + 1)), C.y + cornerRadius * Mathf.Sin(CP0Angle + angleIncrement * (j + 1))));
			}

			// 		Add - the second tangent point
			verts.Add(new Vector3(P2.x, P2.y));

			// 		Add- bottom of the first tangent point
			verts.Add(new Vector3(P0.x, BOTTOM_LIMIT));

			// 		Add - bottom of the second tangent point
			verts.Add(new Vector3(P2.x, BOTTOM_LIMIT));

			//--------------------------------------------------- GENERATING TRIANGLES ---------------------------------------------------
			// Index just past the vertices added for this point
			int arcLastIndex = verts.Count;
			//0_1_2: LToRD
			tris.Add(arcLastIndex - NUM_VERTS_ON_CORNERS - 4);
			tris.Add(arcLastIndex - 1);
			tris.Add(arcLastIndex - 2);
			for (int k = 3; k < NUM_VERTS_ON_CORNERS + 4; k++)
			{
				//2,3,4,..,7: Arc
				tris.Add(arcLastIndex - 1);
				tris.Add(arcLastIndex - k - 1);
				tris.Add(arcLastIndex - k);
			}
			//8_9_7: D1toRD1
			tris.Add(arcLastIndex - 2);
			tris.Add(arcLastIndex - NUM_VERTS_ON_CORNERS - 7);
			tris.Add(arcLastIndex - NUM_VERTS_ON_CORNERS - 4);
			//10_7_8: D2toD1toD1 
			tris.Add(arcLastIndex - 2);
			tris.Add(arcLastIndex - NUM_VERTS_ON_CORNERS - 5);
			tris.Add(arcLastIndex - NUM_VERTS_ON_CORNERS - 7);
		}

		// Finally, lets add the last point
		verts.Add(new Vector3(terrainVerts[numPoints - 1][layer.layerIndex].x, terrainVerts[numPoints - 1][layer.layerIndex].y - layer.depth));
		verts.Add(new Vector3(terrainVerts[numPoints - 1][layer.layerIndex].x, BOTTOM_LIMIT));
		// Indexes counted backwards from the vertex count:
		// Count - 1 -> last bottom point
		// Count - 2 -> last top point
		// Count - 3 -> bottom of the previous second tangent point
		// Count - 5 -> previous second tangent point
		tris.Add(verts.Count - 1);
		tris.Add(verts.Count - 5);
		tris.Add(verts.Count - 2);
        
		tris.Add(verts.Count - 2);
		tris.Add(verts.Count - 3);
		tris.Add(verts.Count - 5);


		#endregion

		// Setting the 3 essential property for meshes, i.e. the actual mesh, the triangles, and the colors (all lines have the same color)
		mesh.vertices = verts.ToArray();
		mesh.triangles = tris.ToArray();

		// Apply the color
		Color[] c = new Color[mesh.vertexCount];
		for (int k = 0; k < c.Length; k++) c[k] = layer.color;
		mesh.colors = c;

		lastGeneratedMesh = mesh;
	}

	/// <summary>
	/// Same mesh as GenerateMesh; the layouts must stay identical, because only the yielding
	/// differs.
	/// </summary>
	private IEnumerator GenerateMeshCoroutine(Layer layer, int numPoints, bool illustrateImmediately)
	{
		// Create a mesh
		Mesh mesh = new Mesh();

		#region Triangles

		// Generate the vertices of the shape
		List<Vector3> verts = new List<Vector3>();
		List<int> tris = new List<int>();

		// Adding the first three vertices, which is a triangle on the beginning
		verts.Add(new Vector3(terrainVerts[0][layer.layerIndex].x, terrainVerts[0][layer.layerIndex].y - layer.depth));
		verts.Add(Vector3.zero);
		verts.Add(new Vector3(terrainVerts[0][layer.layerIndex].x, BOTTOM_LIMIT));

		int numPointsSinceLastYielded = 0;
		for (int i = 1; i < numPoints - 1; i++)
		{
			//--------------------------------------------- GENERATING THE EDGE CONVEXITY ------------------------------------------------
			// Beginning Point
			Vector2 P1 = new Vector2(terrainVerts[i][layer.layerIndex].x, terrainVerts[i][layer.layerIndex].y - layer.depth);

			// Previous terrain point
			Vector2 P0 = new Vector2(terrainVerts[i - 1][layer.layerIndex].x, terrainVerts[i - 1][layer.layerIndex].y - layer.depth);

			// Next terrain point
			Vector2 P2 = new Vector2(terrainVerts[i + 1][layer.layerIndex].x, terrainVerts[i + 1][layer.layerIndex].y - layer.depth);


			// Get a circle whose center is somewhere in the angle bisecting the middle point, and is tangent to the two lines
			TangentCircleResult tanCirRes = LibraMageUtils.GetCircleTangentToTwoLines(P1, P0, P2, cornerRadius);
			P0 = tanCirRes.FirstIntersectionPoint;
			P2 = tanCirRes.SecondIntersectionPoint;
			Vector2 C = tanCirRes.Circle.Center;

			// Calculate the angle used for this terrain point along the x axis
			// Calculate the two angles to be used in circumscribing the circle
			Vector2 CP0 = P0 - C, CP2 = P2 - C;

            // Clip floating point errors with magnitude closer to zero than 0.01 (for which milimiter precision is maintained)
            if (Mathf.Abs(CP0.x) <= 0.01f) CP0.x = 0;
            if (Mathf.Abs(CP0.y) <= 0.01f) CP0.y = 0;
            if (Mathf.Abs(CP2.x) <= 0.01f) CP2.x = 0;
            if (Mathf.Abs(CP2.y) <= 0.01f) CP2.y = 0;

            // The start angle, which is the angle that is more clock-wise, ranges from (0 -> 2PI)
            float CP0Angle = NormalizeAngle(Mathf.Atan2(CP0.y, CP0.x));

			// The end angle, which is the angle that is more anti-clock-wise, ranges from (0 to 2PI)
			float CP2Angle = NormalizeAngle(Mathf.Atan2(CP2.y, CP2.x));

			// The difference to use the angle of the next point:
			float angleIncrement = (CP2Angle - CP0Angle) / (NUM_VERTS_ON_CORNERS + 1);

			// 		Add - the first tangent point
			verts.Add(new Vector3(P0.x, P0.y));

			for (int j = 0; j < NUM_VERTS_ON_CORNERS; j++)
			{
				verts.Add(new Vector3(C.x + cornerRadius * Mathf.Cos(CP0Angle + angleIncrement * (j + 1)), C.y + cornerRadius * Mathf.Sin(CP0Angle + angleIncrement * (j + 1))));
			}

			// 		Add - the second tangent point
			verts.Add(new Vector3(P2.x, P2.y));

			// 		Add- bottom of the first tangent point
			verts.Add(new Vector3(P0.x, BOTTOM_LIMIT));

			// 		Add - bottom of the second tangent point
			verts.Add(new Vector3(P2.x, BOTTOM_LIMIT));

			//--------------------------------------------------- GENERATING TRIANGLES ---------------------------------------------------
			// Index just past the vertices added for this point
			int arcLastIndex = verts.Count;

			//0_1_2: LToRD
			tris.Add(arcLastIndex - NUM_VERTS_ON_CORNERS - 4);
			tris.Add(arcLastIndex - 1);
			tris.Add(arcLastIndex - 2);

			for (int k = 3; k < NUM_VERTS_ON_CORNERS + 4; k++)
			{
				//2,3,4,..,7: Arc
				tris.Add(arcLastIndex - 1);
				tris.Add(arcLastIndex - k - 1);
				tris.Add(arcLastIndex - k);
			}

			//8_9_7: D1toRD1
			tris.Add(arcLastIndex - 2);
			tris.Add(arcLastIndex - NUM_VERTS_ON_CORNERS - 7);
			tris.Add(arcLastIndex - NUM_VERTS_ON_CORNERS - 4);
			//10_7_8: D2toD1toD1 
			tris.Add(arcLastIndex - 2);
			tris.Add(arcLastIndex - NUM_VERTS_ON_CORNERS - 5);
			tris.Add(arcLastIndex - NUM_VERTS_ON_CORNERS - 7);

			// Yield every once in a while to not freeze the game
			numPointsSinceLastYielded++;
			// After every 50 inner points, control returns to the next frame so long mountains do
			// not stall a frame.
			if (!illustrateImmediately && numPointsSinceLastYielded >= 50)
			{
				numPointsSinceLastYielded = 0;
				yield return null;
			}
		}

		// Finally, lets add the last point
		verts.Add(new Vector3(terrainVerts[numPoints - 1][layer.layerIndex].x, terrainVerts[numPoints - 1][layer.layerIndex].y - layer.depth));
		verts.Add(new Vector3(terrainVerts[numPoints - 1][layer.layerIndex].x, BOTTOM_LIMIT));
		
		// Indexes counted backwards from the vertex count:
		// Count - 1 -> last bottom point
		// Count - 2 -> last top point
		// Count - 3 -> bottom of the previous second tangent point
		// Count - 5 -> previous second tangent point
		tris.Add(verts.Count - 1);
		tris.Add(verts.Count - 5);
		tris.Add(verts.Count - 2);
        
		tris.Add(verts.Count - 2);
		tris.Add(verts.Count - 3);
		tris.Add(verts.Count - 5);


		#endregion


		// Setting the 3 essential property for meshes, i.e. the actual mesh, the triangles, and the colors (all lines have the same color)
		mesh.vertices = verts.ToArray();
		mesh.triangles = tris.ToArray();

		// Apply the color
		Color[] c = new Color[mesh.vertexCount];
		for (int k = 0; k < c.Length; k++) c[k] = layer.color;
		mesh.colors = c;

		lastGeneratedMesh = mesh;
	}
    #endregion

    #region Starting Platform
    /// <summary>
    /// Builds the flat two-point starting platform on every layer; it assumes ConfigureColors has
    /// already run.
    /// </summary>
    public void IllustrateStartingPlatform(float[] abscissas, float[] ordinates)
	{
		startingPlatformMeshes = new List<Mesh>();

		for (int i = 0; i < layers.Length; i++)
		{
			// Instantiate a "illustration" GameObject
			GameObject newLayer = Instantiate(illustrationLayerPrefab, terrainContainer.transform);
			newLayer.name = "StartingPlatformLayer" + i;

			// Changing the z-Index on a duplicate of a the current layer's z component (to prevent updating the layer z-index)
			Vector3 position = newLayer.transform.position;
			// Pushed 3 units behind each matching mountain layer, so mountain terrain draws over
			// the platform.
			position.z = layers[i].zIndex + 3f;
			newLayer.transform.position = position;

			// Add the mesh filter
			MeshFilter meshFilter = newLayer.AddComponent<MeshFilter>();

			// Create the mesh
			meshFilter.mesh = GenerateStartingPlatformMesh(abscissas, ordinates, layers[i]);

			// Store the mesh
			startingPlatformMeshes.Add(meshFilter.mesh);

			// Add the mesh renderer
			MeshRenderer meshRenderer = newLayer.AddComponent<MeshRenderer>();

			// Assign the new material
			Material material = new Material(Shader.Find("Unlit/TerrainIllustratorShader"));
			meshRenderer.material = material;
		}
	}

	private Mesh GenerateStartingPlatformMesh(float[] abscissas, float[] ordinates, Layer layer)
	{
		// Create a mesh
		Mesh mesh = new Mesh();

		#region Triangles

		// Generate the vertices of the shape
		List<Vector3> verts = new List<Vector3>();
		List<int> tris = new List<int>();

		// Vertices
		verts.Add(new Vector3(abscissas[0], ordinates[0] - layer.depth * 2));
		verts.Add(new Vector3(abscissas[0], BOTTOM_LIMIT));
		verts.Add(new Vector3(abscissas[1], ordinates[1] - layer.depth * 2));
		verts.Add(new Vector3(abscissas[1], BOTTOM_LIMIT));

		//
		//  0 ----------- 2
		//  |			 |
		//  |		 	 |
		//  1 ----------- 3
		//

		// Triangles
		tris.Add(0); // 0 -> 2 -> 1
		tris.Add(2);
		tris.Add(1);

		tris.Add(2); // 2 -> 3 -> 1
		tris.Add(3);
		tris.Add(1);

		#endregion

		// Setting the 3 essential property for meshes, i.e. the actual mesh, the triangles, and the colors (all lines have the same color)
		mesh.vertices = verts.ToArray();
		mesh.triangles = tris.ToArray();

		// Apply the color
		Color[] c = new Color[mesh.vertexCount];
		for (int k = 0; k < c.Length; k++) c[k] = layer.color;
		mesh.colors = c;

		return mesh;
	}
    #endregion

    #region Helper Function
    /// <summary>
    /// Maps Atan2 output from (-PI, 0) into (PI, 2PI), so every angle ends up in [0, 2PI]. For
    /// example, -PI/2 becomes 3PI/2.
    /// </summary>
    private float NormalizeAngle(float angle)
	{
		if (angle < 0 && angle >= -Mathf.PI)
			angle += (Mathf.PI * 2);

		return angle;
	}
	#endregion

	#region Structs and Enums

	/// <summary>
	/// One parallax band: depth sets the drop and the slant, zIndex sets the draw order, and
	/// layerIndex is the column in terrainVerts.
	/// </summary>
	struct Layer
	{
		public float depth;
		public Color color;
		public float zIndex;
		public int layerIndex;
	}

	#endregion


}
