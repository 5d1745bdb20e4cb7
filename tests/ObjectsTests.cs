/*
 * Tests for the generic object pool, transform and hierarchy helpers, scene queries, runtime asset
 * collection, round-rect meshes and UI graphics, shader property extensions and the light
 * component. The nested Gate gives the pool its create, show, hide and destroy steps and logs
 * creates and destroys so that tests can count them. Quad, Child and Near build small meshes and
 * hierarchies and compare vectors within 1e-4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Beldero.Utils;
using UnityEngine;
using Xunit;

// J25 object pool, J26 object utilities, J28 rounded rectangles.
public class ObjectsTests : EngineTest
{
	// Shows objects; Take(name) wants an object of that name and renames one when forced.
	class Gate : Pool<GameObject>.Gate
	{
		/// <summary>
		/// Records "create" and "destroy" with the object's name, in call order.
		/// </summary>
		public readonly List<string> log = new List<string>();
		int n;
		/// <summary>
		/// A string argument becomes the name, and otherwise the name is Item0, Item1 and so on.
		/// New objects start inactive.
		/// </summary>
		public override GameObject Create(object args = null)
		{
			var go = new GameObject(args as string ?? "Item" + n++);
			go.SetActive(false);
			log.Add("create " + go.name);
			return go;
		}
		/// <summary>
		/// Returns null to refuse an object whose name does not match, unless force is set, in
		/// which case the object is renamed. Take("Zed") below shows that the pool falls back to a
		/// forced show when no name matches.
		/// </summary>
		public override GameObject Show(GameObject obj, object args = null, bool force = false)
		{
			if (args is string name && obj.name != name)
			{
				if (!force) return null;
				obj.name = name;
			}
			obj.SetActive(true);
			return obj;
		}
		public override void Hide(GameObject obj) => obj.SetActive(false);
		public override void Destroy(GameObject obj) { log.Add("destroy " + obj.name); UnityEngine.Object.Destroy(obj); }
	}

	[Fact]
	public void PoolTakesAndReleasesThroughTheGate()
	{
		var gate = new Gate();
		var pool = new Pool<GameObject>(gate, "items", 2);
		// A capacity of 2 creates two objects up front.
		Assert.Equal(new[] { "create Item0", "create Item1" }, gate.log);
		var a = pool.Take();
		var b = pool.Take();
		// The third Take creates Item2, beyond the capacity.
		var c = pool.Take();
		Assert.Equal("Item0 Item1 Item2", string.Join(" ", pool.Taken.Select(o => o.name)));
		Assert.True(a.activeSelf && c.activeSelf);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<PoolManager>());

		// Releasing while three objects exist for a capacity of 2 destroys Item0. Release returns
		// null for an object the pool owns.
		Assert.Null(pool.Release(a));
		Assert.Equal("destroy Item0", gate.log.Last());
		Assert.Null(pool.Release(b));
		Assert.False(b.activeSelf);
		// count covers both idle and taken objects: b is idle and c is taken.
		Assert.Equal(2, pool.count);
		Assert.Same(b, pool.Take());
		var stranger = new GameObject("Stranger");
		// An object that the pool does not own is handed back unchanged.
		Assert.Same(stranger, pool.Release(stranger));

		pool.Release(b);
		pool.Release(c);
		// Both b and c are idle. Taking by name picks c, and an unmatched name forces b and
		// renames it, so no fourth object is created.
		Assert.Same(c, pool.Take("Item2"));
		var forced = pool.Take("Zed");
		Assert.Same(b, forced);
		Assert.Equal("Zed", forced.name);
		Assert.Equal(3, gate.log.Count(l => l.StartsWith("create")));
	}

	[Fact]
	public void PoolDecayTrimsIdleObjectsOverFrames()
	{
		var gate = new Gate();
		var pool = new Pool<GameObject>(gate, decay: 1f);
		var items = Enumerable.Range(0, 6).Select(_ => pool.Take()).ToList();
		pool.Release(items[0]);
		StandIn.Engine.Step(120);
		Assert.Equal(6, pool.count); // 5 of 6 taken: above the threshold, nothing decays

		// Once all are idle, 30 frames trim some objects and 600 frames trim all of them,
		// destroying each one.
		foreach (var item in items) pool.Release(item);
		StandIn.Engine.Step(30);
		Assert.InRange(pool.count, 1, 5);
		StandIn.Engine.Step(600);
		Assert.Equal(0, pool.count);
		Assert.All(items, item => Assert.True(item == null));
	}

	[Fact]
	public void PoolManagerGoingClearsAutoClearPools()
	{
		var gate = new Gate();
		var pool = new Pool<GameObject>(gate, capacity: 2, fast: true);
		var kept = new Pool<GameObject>(new Gate(), clear: false);
		var a = pool.Take();
		kept.Take();
		// Destroying the PoolManager clears the auto-clear pool, which destroys both Item0 (taken)
		// and Item1 (idle).
		UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<PoolManager>().gameObject);
		StandIn.Engine.Step();
		Assert.Equal(0, pool.count);
		Assert.Equal(2, gate.log.Count(l => l.StartsWith("destroy")));
		// After the clear, a is treated as a stranger, and the pool made with clear set to false
		// still has its one active object.
		Assert.Same(a, pool.Release(a));
		Assert.Equal(1, kept.countActive);
	}

	static Mesh Quad()
	{
		var mesh = new Mesh();
		// Corners of a unit square centred on the origin, split into two triangles, 0-1-2 and
		// 2-3-0.
		mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(0.5f, -0.5f, 0) };
		mesh.triangles = new[] { 0, 1, 2, 2, 3, 0 };
		return mesh;
	}

	static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-4f, expected + " != " + actual);

	static GameObject Child(string name, Transform parent, Vector3 pos)
	{
		var go = new GameObject(name);
		// With worldPositionStays set to false, the child keeps local values, and its position is
		// then set as local.
		go.transform.SetParent(parent, false);
		go.transform.localPosition = pos;
		return go;
	}

	/// <summary>
	/// The root is at (10, 0, 0) and rotated 90° about z. A spans x 0.5..1.5. B sits at root-local
	/// (1, 2) with a scale of 2, so it spans x 0..2 and y 1..3. The UI rect spans x −0.5..0.5 and y
	/// −4..4.
	/// </summary>
	[Fact]
	public void HierarchyBoundsAndMatrices()
	{
		var root = new GameObject("Root").transform;
		root.position = new Vector3(10, 0, 0);
		root.rotation = Quaternion.Euler(0, 0, 90);
		var a = Child("A", root, new Vector3(1, 0, 0));
		a.AddComponent<MeshFilter>().sharedMesh = Quad();
		a.AddComponent<MeshRenderer>();
		var b = Child("B", a.transform, new Vector3(0, 2, 0));
		b.transform.localScale = new Vector3(2, 2, 2);
		b.AddComponent<MeshFilter>().sharedMesh = Quad();
		b.AddComponent<MeshRenderer>();
		var ui = Child("UI", root, Vector3.zero).AddComponent<RectTransform>();
		ui.sizeDelta = new Vector2(1, 8);

		var bounds = new Bounds();
		// Three bounded children (A, B and UI) are counted. The expected bounds, from (−0.5, −4)
		// to (2, 4), are the union in the root's local space: the root's position and rotation do
		// not appear in them.
		Assert.Equal(3, root.UpdateBounds(ref bounds, true, false));
		Near(new Vector3(-0.5f, -4f, 0), bounds.min);
		Near(new Vector3(2f, 4f, 0), bounds.max);

		var p = new Vector3(1, 2, 3);
		// The two matrices are inverses of each other. With the root as the reference, B's origin
		// is A's offset (1, 0) plus B's offset (0, 2).
		Near(p, b.transform.ObjectToLocalMatrix(null).MultiplyPoint(b.transform.LocalToObjectMatrix(null).MultiplyPoint(p)));
		Near(new Vector3(1, 2, 0), b.transform.LocalToObjectMatrix(root).MultiplyPoint(Vector3.zero));
	}

	[Fact]
	public void EnableAllComponentsOfObjectAndChildren()
	{
		var go = new GameObject("Lamp");
		var r = go.AddComponent<MeshRenderer>();
		var col = go.AddComponent<BoxCollider>();
		var light = go.AddComponent<Light>();
		var child = Child("Bulb", go.transform, Vector3.zero).AddComponent<MeshRenderer>();

		// The test expects this call to disable only the object's own renderer and collider. The
		// next call disables the light and the child renderer, and the last one enables everything
		// again.
		go.EnableAllComponents(false, false, true, false);
		Assert.False(r.enabled || col.enabled);
		Assert.True(light.enabled && child.enabled);
		go.EnableAllComponents(false, true);
		Assert.False(light.enabled || child.enabled);
		go.EnableAllComponents(true, true);
		Assert.True(r.enabled && col.enabled && light.enabled && child.enabled);
	}

	[Fact]
	public void WalkPathsLayersAndGroupFilters()
	{
		var r = new GameObject("R").transform;
		var a = Child("A", r, Vector3.zero).transform;
		Child("A1", a, Vector3.zero);
		var a2 = Child("A2", a, Vector3.zero).AddComponent<BoxCollider>().transform;
		var b = Child("B", r, Vector3.zero).transform;
		Child("B1", b, Vector3.zero);

		var order = new List<string>();
		r.WalkHierarchy(t => order.Add(t.name));
		r.WalkHierarchy(t => order.Add(t.name), false);
		// The default walk goes depth first (R A A1 A2 B B1), and false gives breadth first (R A B
		// A1 A2 B1).
		Assert.Equal("R A A1 A2 B B1 R A B A1 A2 B1", string.Join(" ", order));
		Assert.Same(a2, r.WalkHierarchy<BoxCollider>(c => true));
		// The predicate walk returns the first match in depth-first order, so B comes before B1.
		Assert.Same(b, r.WalkHierarchy(t => t.name.StartsWith("B")));

		Assert.Equal("R/A/A2", a2.HierarchyPath());
		Assert.Equal("A/A2", a2.HierarchyPath(r));
		// The path is null when the given transform is not an ancestor.
		Assert.Null(a2.HierarchyPath(b));
		// "A/A" resolves to A1, the first child of A whose name starts with A.
		Assert.Equal("A1", r.FindPartial("A/A").name);

		a.RecursiveSetLayer("Water");
		a.RecursiveSetTag("Player");
		// "Water" is Unity's built-in layer 4. Only a and its descendants are changed, so b stays
		// on layer 0.
		Assert.Equal(4, a2.gameObject.layer);
		Assert.Equal("Player", a2.tag);
		Assert.Equal(0, b.gameObject.layer);

		var group = r.gameObject.AddComponent<GameObjectGroup>();
		string Names() => string.Join(" ", group.FilteredChildren().Select(t => t.name));
		// With no filters set, only the direct children are listed.
		Assert.Equal("A B", Names());
		group.FilterChildren = true;
		group.FilterLayers = 1 << 4;
		// FilterChildren brings in descendants, and a layer mask of layer 4 keeps the A subtree.
		Assert.Equal("A A1 A2", Names());
		group.FilterInverse = true;
		Assert.Equal("B B1", Names());
		group.FilterInverse = false;
		group.FilterLayers = -1;
		group.FilterName = "\\d$";
		group.FilterRegex = true;
		// With regex matching, "\d$" keeps names that end in a digit.
		Assert.Equal("A1 A2 B1", Names());
		group.FilterRegex = false;
		group.FilterPath = true;
		group.FilterName = "A/A";
		group.FilterTag = "Player";
		var walked = new List<string>();
		group.WalkFiltered(t => walked.Add(t.name));
		// With path matching and the Player tag, only A's children are walked.
		Assert.Equal("A1 A2", string.Join(" ", walked));
	}

	[Fact]
	public void TapHitsOnlyTheOpaquePartOfASprite()
	{
		var cam = MakeCamera();
		var go = new GameObject("Sprite");
		go.transform.localScale = new Vector3(10, 10, 1); // 6.4 x 3.2: left half opaque, right half clear
		var sr = go.AddComponent<SpriteRenderer>();
		sr.sprite = Resources.Load<Sprite>("Tests/HalfClear");
		sr.sharedMaterial = new Material(Shader.Find("Sprites/Default")) { mainTexture = sr.sprite.texture };

		bool TapAt(float x, float alpha)
		{
			StandIn.Engine.SetMousePosition(cam.WorldToScreenPoint(new Vector3(x, 0.5f, 0)));
			StandIn.Engine.Step();
			// The alpha value is the threshold for a hit.
			return ObjectUtils.DetectSpriteCollision(go.transform, alpha);
		}
		Assert.True(TapAt(-1.6f, 0.5f));
		// x −1.6 lies in the opaque left half and x 1.6 in the clear right half.
		Assert.False(TapAt(1.6f, 0.5f));
		Assert.True(TapAt(1.6f, -1f));
		// A threshold of −1 accepts clear pixels, but x 4 is beyond the sprite's half-width of
		// 3.2.
		Assert.False(TapAt(4f, -1f));
		go.SetActive(false);
		// An inactive object is never hit.
		Assert.False(TapAt(-1.6f, 0.5f));

		// A moved and scaled mesh with a mesh collider: the hit's texture coordinates pick the pixel.
		var quad = new GameObject("Quad");
		quad.transform.position = new Vector3(2, -2, 0);
		quad.transform.localScale = new Vector3(4, 4, 1);
		var mesh = Quad();
		mesh.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) };
		quad.AddComponent<MeshFilter>().sharedMesh = mesh;
		quad.AddComponent<MeshRenderer>().sharedMaterial = sr.sharedMaterial;
		quad.AddComponent<MeshCollider>();
		// The quad spans x 0..4, so x 1 maps to u 0.25 (opaque) and x 3 maps to u 0.75 (clear).
		StandIn.Engine.SetMousePosition(cam.WorldToScreenPoint(new Vector3(1, -2, 0)));
		StandIn.Engine.Step();
		Assert.True(ObjectUtils.DetectSpriteCollision(quad.transform, 0.5f));
		StandIn.Engine.SetMousePosition(cam.WorldToScreenPoint(new Vector3(3, -2, 0)));
		StandIn.Engine.Step();
		Assert.False(ObjectUtils.DetectSpriteCollision(quad.transform, 0.5f));
	}

	[Fact]
	public void SceneQueriesAndRuntimeGarbage()
	{
		var off = new GameObject("Box");
		var offCol = off.AddComponent<BoxCollider>();
		off.SetActive(false);
		var on = new GameObject("Box");
		var onCol = on.AddComponent<BoxCollider>();
		new GameObject("Box") { hideFlags = HideFlags.HideInHierarchy };

		// Inactive objects are listed in creation order, while the object hidden in the hierarchy
		// is left out.
		Assert.Equal(new[] { off, on }, SceneObjects.ByName("Box").ToArray());
		// With false, the collider of the inactive object is left out.
		Assert.Equal(new[] { onCol }, SceneObjects.Components<BoxCollider>(false).ToArray());
		Assert.Same(onCol, SceneObjects.FirstComponent<BoxCollider>());
		Assert.Same(onCol, SceneObjects.FirstComponent<BoxCollider>(true, false));
		onCol.enabled = false;
		// With (true, false), the test expects a disabled component to be skipped while the
		// enabled collider on an inactive object is still found.
		Assert.Same(offCol, SceneObjects.FirstComponent<BoxCollider>(true, false));

		var junk = new Material(Shader.Find("Unlit/Color")).MarkGC();
		var kept = new Material(Shader.Find("Unlit/Color"));
		var unmarked = new Material(Shader.Find("Unlit/Color")).MarkGC(false);
		// Only the material marked for collection is gone after collection and one frame;
		// MarkGC(false) keeps its material.
		RuntimeAssets.GCCollect();
		StandIn.Engine.Step();
		Assert.True(junk == null);
		Assert.False(kept == null || unmarked == null);
	}

	[Fact]
	public void RoundRectMeshMaterialColliderAndShadow()
	{
		MakeCamera();
		var go = new GameObject("Button");
		// The size and shape are set while the object is inactive, so activation builds the mesh
		// with them.
		go.SetActive(false);
		var rr = go.AddComponent<RoundRectMesh>();
		rr.size = new Vector2(100, 60);
		rr.roundRect = new RoundRect
		{
			borderRadius = 40, gradientType = RoundRect.GradientType.Linear, gradientColor0 = Color.red, gradientColor1 = Color.blue,
			shadowColor = new Color(0, 0, 0, 0.5f), shadowPosition = new Vector2(10, -10), shadowDeltaSize = 0.2f,
		};
		go.SetActive(true);

		var mat = go.GetComponent<MeshRenderer>().sharedMaterial;
		Assert.Equal("RoundRect (Instance)", mat.name);
		Assert.Equal("BelderoUI/RoundRect", mat.shader.name);
		Assert.True(mat.IsKeywordEnabled("_GRADIENT_LINEAR"));
		Assert.Equal(new Vector4(0, 0, 100, 60), mat.GetVector("_QuadXYWH"));
		var verts = go.GetComponent<MeshFilter>().sharedMesh.vertices;
		Assert.Equal(new Vector3(-50, -30, 0), verts[0]);
		Assert.Equal(new Vector3(50, 30, 0), verts[2]);
		// The shadow grows each extent by 0.2 × the half-size (10 across, 6 up and down) and is
		// offset by (10, −10). The bottom is −30 − 10 − 6 = −46, and the right is 50 + 10 + 10 =
		// 70.
		Near(new Vector3(-50, -46, 0), verts[4]); // the shadow widens the bounds
		Near(new Vector3(70, 30, 0), verts[5]);

		var col = go.GetComponent<BoxCollider2D>();
		// The test expects 30 rather than the 40 that was set, which is half the height of 60.
		Assert.Equal(30f, col.edgeRadius);
		Assert.True(col.OverlapPoint(new Vector2(49, 0)));
		Assert.True(col.OverlapPoint(new Vector2(0, 29)));
		// (49, 29) lies in the rounded-off corner.
		Assert.False(col.OverlapPoint(new Vector2(49, 29)));

		StandIn.Engine.Step();
		// 10 / 768: the test expects 10 units of view height spread over 768 pixels.
		Assert.Equal(10f / 768f, mat.GetFloat("_BorderBlur"), 4);

		var shadow = new GameObject("Shadow").AddComponent<RoundRectMesh>();
		shadow.transform.position = new Vector3(0, 0, 1);
		go.transform.position = new Vector3(5, 5, 0);
		// Once a shadow object is set, the main material's shadow colour becomes clear and the
		// shadow object takes that colour. The shadow follows the main x and y but keeps its own z
		// of 1, and its collider is off.
		rr.shadowObject = shadow;
		StandIn.Engine.Step();
		mat = go.GetComponent<MeshRenderer>().sharedMaterial;
		Assert.Equal(Color.clear, mat.GetColor("_ShadowColor"));
		Assert.Equal(new Color(0, 0, 0, 0.5f), shadow.materialForRendering.GetColor("_ShadowColor"));
		Assert.Equal(new Vector3(5, 5, 1), shadow.transform.position);
		Assert.False(shadow.GetComponent<BoxCollider2D>().enabled);
		Assert.Equal(new Color32(0, 0, 0, 0), shadow.GetComponent<MeshFilter>().sharedMesh.colors32[0]);

		UnityEngine.Object.Destroy(go);
		// Destroying the owner also destroys its shadow object within two frames.
		StandIn.Engine.Step(2);
		Assert.True(shadow == null);
	}

	[Fact]
	public void RoundRectBlurIsAPixelUnderAPerspectiveCamera()
	{
		MakeCamera().orthographic = false;
		var rr = new GameObject("Button").AddComponent<RoundRectMesh>();
		StandIn.Engine.Step();
		// 10 units ahead of a 60 degree view, 768 pixels high.
		Assert.Equal(20f * Mathf.Tan(30f * Mathf.Deg2Rad) / 768f, rr.materialForRendering.GetFloat("_BorderBlur"), 4);
	}

	[Fact]
	public void RoundRectGraphicFitsChildrenAndDrivesItsShadow()
	{
		var canvas = new GameObject("Canvas").AddComponent<Canvas>();
		var go = Child("Panel", canvas.transform, Vector3.zero);
		var g = go.AddComponent<RoundRectGraphic>();
		g.roundRect.fitToChildren = true;
		g.roundRect.fitMargin = new Vector2(10, 5);
		g.roundRect.borderRadius = 8;
		g.roundRect.texturePosition = new Vector2(0.5f, 0);
		g.roundRect.shadowPosition = new Vector2(5, -5);
		g.roundRect.overrides = RoundRect.Overrides.borderRadius | RoundRect.Overrides.texturePosition | RoundRect.Overrides.shadowPosition;
		var tex = new Texture2D(2, 2);
		g.material = new Material(Shader.Find("BelderoUI/RoundRect")) { mainTexture = tex };
		g.material.SetVector("_ShadowXYSB", new Vector4(0, 0, 0.3f, 0.4f));
		var content = Child("Content", go.transform, new Vector3(30, 0, 0)).AddComponent<RectTransform>();
		content.sizeDelta = new Vector2(80, 40);
		var shadow = Child("Shadow", canvas.transform, Vector3.zero).AddComponent<RoundRectGraphic>();
		g.shadowObject = shadow;

		StandIn.Engine.Step(3);
		// The 80 by 40 content plus a margin of 10 on each side and 5 above and below gives 100 by
		// 50, and the shadow takes the same size.
		Assert.Equal(new Vector2(100, 50), g.rectTransform.sizeDelta);
		Assert.Equal(new Vector2(100, 50), shadow.rectTransform.sizeDelta);
		var mat = g.canvasRenderer.GetMaterial();
		Assert.Equal("RoundRect (Instance)", mat.name);
		Assert.Equal(8f, mat.GetFloat("_BorderRadius"));
		// The overridden fields are written into an instance of the source material, which keeps
		// its texture. texturePosition becomes the _MainTex offset.
		Assert.Same(tex, mat.mainTexture);
		Assert.Equal(new Vector2(0.5f, 0), mat.GetTextureOffset(Shader.PropertyToID("_MainTex")));
		Assert.Equal(1f, mat.GetFloat("_BorderBlur"), 4);
		// Parts of a vector not overridden come from the source material.
		Assert.Equal(new Vector4(5, -5, 0.3f, 0.4f), mat.GetVector("_ShadowXYSB"));
		// The shadow uses the very same material instance.
		Assert.Same(mat, shadow.material);
	}

	static object Ext(string method, params object[] args)
	{
		// Finds the extension methods by type name and picks the overload by the runtime types of
		// the arguments, so an int property id chooses the id overload and a string chooses the
		// name overload.
		var type = typeof(RoundRect).Assembly.GetType("Beldero.Utils.ShaderInfo_MaterialExtensions");
		return type.GetMethod(method, Array.ConvertAll(args, a => a.GetType())).Invoke(null, args);
	}

	[Fact]
	public void BoolAndEnumShaderProperties()
	{
		Shader.StandInDeclare("Test/Switches", "[Toggle(USE_DISPLACE)] _UseDisplace", "[ToggleOff] _Glossy",
			"[KeywordEnum(None, Linear, Radial)] _Gradient", "[HideInInspector] [Enum(Off, 0, Back, 2)] _Cull", "_Color");
		var mat = new Material(Shader.Find("Test/Switches"));

		Ext("SetBool", mat, "_UseDisplace", true);
		Ext("SetBool", mat, "_Glossy", false);
		// The Toggle attribute switches on its named keyword, and the ToggleOff attribute switches
		// on _GLOSSY_OFF when the value is false.
		Assert.True(mat.IsKeywordEnabled("USE_DISPLACE") && mat.IsKeywordEnabled("_GLOSSY_OFF"));
		Assert.Equal(true, Ext("GetBool", mat, "_UseDisplace"));

		Ext("SetEnumName", mat, "_Gradient", "Radial");
		Assert.True(mat.IsKeywordEnabled("_GRADIENT_RADIAL"));
		Ext("SetEnum", mat, Shader.PropertyToID("_Gradient"), 1);
		// Setting a KeywordEnum value enables its keyword and disables the others.
		Assert.True(mat.IsKeywordEnabled("_GRADIENT_LINEAR") && !mat.IsKeywordEnabled("_GRADIENT_RADIAL"));
		Assert.Equal(1, Ext("GetEnum", mat, "_Gradient"));

		Ext("SetEnum", mat, "_Cull", 2);
		Ext("SetEnum", mat, "_Cull", 1); // not a choice
		// 1 is not among the Enum values 0 and 2, so the value stays at 2, which is Back.
		Assert.Equal("Back", Ext("GetEnumName", mat, "_Cull"));

		// A property that is not an enum gives −1, a toggle has no enum name, and a shader that
		// lacks the property reads as false.
		Assert.Equal(-1, Ext("GetEnum", mat, "_Color"));
		Assert.Null(Ext("GetEnumName", mat, "_UseDisplace"));
		Assert.Equal(false, Ext("GetBool", new Material(Shader.Find("Unlit/Color")), "_UseDisplace"));
	}

	[Fact]
	public void UberLightSetsLightGlobals()
	{
		var light = new GameObject("Lamp").AddComponent<BelderoUberLight>().GetComponent<Light>();
		light.transform.position = new Vector3(1, 2, 3);
		light.range = 2;
		light.color = new Color(1, 0.5f, 0.25f);
		light.intensity = 3;
		StandIn.Engine.Step();
		// A range of 2 gives a w of 0.25, and the colour vector carries the intensity in w.
		Assert.Equal(new Vector4(1, 2, 3, 0.25f), Shader.GetGlobalVector("_LightPosSize"));
		Assert.Equal(new Vector4(1, 0.5f, 0.25f, 3), Shader.GetGlobalVector("_LightColor"));

		light.type = LightType.Spot;
		light.transform.position = Vector3.zero;
		StandIn.Engine.Step();
		// After switching to a spot light and moving it, the globals keep the point light's
		// values.
		Assert.Equal(new Vector4(1, 2, 3, 0.25f), Shader.GetGlobalVector("_LightPosSize"));
	}
}
