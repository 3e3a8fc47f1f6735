using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Example;
using HiDPI;
using Prime31;
using RemoteHierarchy;
using UnityEngine;
using UnityEngine.UI;
using com.eltetro;
using Xunit;

namespace Game.Tests
{
	/// <summary>The OBB check, analytics, screen and DPI adaptation, developer aids; the legacy scripts.</summary>
	public class PlatformServicesTests
	{
		// ---- the Android OBB check ----

		[Fact]
		public void TheStartsFirstSceneFetchesAMissingExpansionFileAndLoadsTheMainSceneOnceItIsThere()
		{
			OpenWithoutExpansionFile();
			int fetches = GooglePlayDownloader.fetchRequests;

			EngineHost.Step(3);

			Assert.Equal(fetches + 1, GooglePlayDownloader.fetchRequests);
			Assert.Equal("obb", Application.loadedLevelName);
			Scenes.PlaceExpansionFile();
			EngineHost.Step(3);
			Assert.Equal("main", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("MainRoot"));
		}

		[Fact]
		public void AnUnreadableExpansionFileShowsTheLocalizedAlertAndItsButtonQuits()
		{
			EngineHost.Language = SystemLanguage.German;
			try
			{
				OpenWithoutExpansionFile();
				using (new FileStream(Scenes.PlaceExpansionFile(), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				{
					EngineHost.Step(3);
				}

				Assert.Equal("obb", Application.loadedLevelName);
				Assert.Equal("Speicher", EtceteraAndroid.currentAlert.title);
				Assert.Equal("Die Daten des Spiels sind nicht lesbar.", EtceteraAndroid.currentAlert.message);
				EtceteraAndroidManager.clickAlertButton();
				Assert.True(EngineHost.QuitRequested);
			}
			finally
			{
				EngineHost.Language = SystemLanguage.English;
			}
		}

		[Fact]
		public void AFetchedExpansionFileThatCannotBeReadShowsTheAlert()
		{
			OpenWithoutExpansionFile();
			EngineHost.Step(1);

			// The download leaves a link to a file that is not there.
			Directory.CreateDirectory(GooglePlayDownloader.GetExpansionFilePath());
			File.CreateSymbolicLink(Path.Combine(GooglePlayDownloader.GetExpansionFilePath(), "main.1.game.obb"), "gone.obb");
			EngineHost.Step(3);

			Assert.Equal("obb", Application.loadedLevelName);
			Assert.Equal("Storage", EtceteraAndroid.currentAlert.title);
		}

		// ---- analytics ----

		[Fact]
		public void TheMainSceneStartsTheAnalyticsSession()
		{
			FlurryAnalytics.sessionApiKey = null;
			Boot.Start();

			EngineHost.Step(1);

			Assert.Equal("YOUR_FLURRY_API_KEY", FlurryAnalytics.sessionApiKey);
		}

		// ---- screen and DPI adaptation ----

		[Fact]
		public void TheAssetsTheScaleAndTheLayoutFollowTheScreenTheHostSets()
		{
			Boot.UseNewDataFolder();
			EngineHost.Reset();
			EngineHost.SetScreen(2048, 1536);
			NewDevice();
			Boot.Open();
			ActiveOniPad pad = Place<ActiveOniPad>("ipad.layout", null);
			ActiveOniPhone phone = Place<ActiveOniPhone>("iphone.layout", p => p.ToCompareTo = pad);

			Assert.Equal("2x", tk2dSystem.CurrentPlatform);
			Assert.Equal(2f, HiDPIScreen.Scale);
			Assert.Equal(ScreenClass.Regular, HiDPIScreen.ScreenClass);
			Assert.Equal("ui/button@2x", HiDPISprite.ScaledPathFromPath("ui/button"));
			Assert.Equal("ui/button@2x", HiDPISprite.ScaledPathFromPath("ui/button@1x"));
			Assert.True(pad.gameObject.activeSelf);
			Assert.False(phone.gameObject.activeSelf);

			// A screen no layout claims shows the phone layout.
			EngineHost.SetScreen(2560, 1080);
			pad = Place<ActiveOniPad>("ipad.layout", null);
			phone = Place<ActiveOniPhone>("iphone.layout", p => p.ToCompareTo = pad);
			Assert.False(pad.gameObject.activeSelf);
			Assert.True(phone.gameObject.activeSelf);
		}

		[Fact]
		public void OnlyAnExtraLargeScreenOfAListedDensityIsRegular()
		{
			EngineHost.Reset();

			// 1024x768 dp at 160 dpi: extra large; 960x540 dp at 320 dpi: large only; 1024x768 dp
			// at 480 dpi: extra large, but of a density the rule does not list.
			Assert.Equal(ScreenClass.Regular, ScreenClassOf(1024, 768));
			Assert.Equal(ScreenClass.Compact, ScreenClassOf(1920, 1080));
			Assert.Equal(ScreenClass.Compact, ScreenClassOf(3072, 2304));
		}

		[Fact]
		public void TheImageFitterFitsOrCoversItsParentKeepingTheSpriteAspect()
		{
			EngineHost.Reset();
			GameObject panel = new GameObject("panel", typeof(RectTransform));
			((RectTransform)panel.transform).sizeDelta = new Vector2(400f, 300f);
			ImageFitter fitter = Place<ImageFitter>("picture", f =>
			{
				f.transform.parent = panel.transform;
				f.aspectMode = ImageFitter.AspectMode.FitInParent;
				f.gameObject.AddComponent<Image>().sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0f, 0f, 200f, 100f), new Vector2(0.5f, 0.5f));
			}, typeof(RectTransform));
			RectTransform picture = (RectTransform)fitter.transform;

			Assert.Equal(new Vector2(400f, 200f), picture.rect.size);
			fitter.aspectMode = ImageFitter.AspectMode.EnvelopeParent;
			Assert.Equal(new Vector2(600f, 300f), picture.rect.size);
		}

		[Fact]
		public void ResizePrefabCentresItsContainerAndScalesItToThePixelBox()
		{
			EngineHost.Reset();
			EngineHost.SetScreen(1024, 512);
			GameObject camera = new GameObject("camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>().orthographicSize = 4f;
			ResizePrefab prefab = Place<ResizePrefab>("picture", p =>
			{
				p.transform.position = new Vector3(10f, 0f, 0f);
				AddQuad(p.gameObject);
				GameObject container = new GameObject("container");
				container.transform.SetParent(p.transform, false);
				AddQuad(new GameObject("left")).transform.SetParent(container.transform, false);
				GameObject right = AddQuad(new GameObject("right"));
				right.transform.SetParent(container.transform, false);
				right.transform.localPosition = new Vector3(4f, 2f, 0f);
				p.swapYandZ = false;
				p.pixelWidth = 100f;
				p.pixelHeight = 60f;
			});

			EngineHost.Step(1);

			Assert.Equal(new Vector3(20f, 20f, 1f), prefab.transform.localScale);
			Assert.Equal(new Vector3(-2f, -1f, 0f), prefab.transform.Find("container").localPosition);
		}

		// ---- developer aids ----

		[Fact]
		public void TheMainScenesRemoteHierarchyServerAnswersWithTheScriptsFieldsAndStops()
		{
			Boot.Start();
			GameObject panel = new GameObject("panel", typeof(RectTransform));
			GameObject label = new GameObject("label", typeof(FPS));
			label.transform.SetParent(panel.transform, false);

			string json;
			using (TcpClient client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, 20000);
				client.GetStream().Write(new byte[] { 0, 0, 0, 1, (byte)'?' }, 0, 5);
				json = ReadAnswer(client);
			}
			UnityEngine.Object.DestroyImmediate(AppSettings.GetSettingOfType<RemoteHierarchySettings>());

			Assert.Throws<SocketException>(() => new TcpClient().Connect(IPAddress.Loopback, 20000));
			EngineHost.Reset();
			// The answer pasted into a debug holder rebuilds the hierarchy.
			DebugHolder holder = new GameObject("holder").AddComponent<DebugHolder>();
			JsonUtility.FromJsonOverwrite(json, holder);
			holder.Expand();
			Transform rebuilt = GameObject.Find("panel").transform;
			Assert.IsType<RectTransform>(rebuilt);
			StubBehaviour stub = rebuilt.Find("label").GetComponent<StubBehaviour>();
			Assert.Equal("FPS", stub.behaviourName);
			// Only the script's own field: none of the engine's bookkeeping.
			FieldData field = Assert.Single(stub.fields);
			Assert.Equal("updateInterval", field.name);
			Assert.Equal("0.5", field.value);
		}

		[Fact]
		public void TheMainSceneAppSettingsLaunchesItsPluginsOnlyFromTheFirstCopy()
		{
			Boot.Start();
			DiagnosticsSettings diagnostics = AppSettings.GetSettingOfType<DiagnosticsSettings>();

			Scenes.BuildAppSettings(Scenes.Plugin<DiagnosticsSettings>());

			Assert.NotNull(diagnostics);
			Assert.Same(diagnostics, AppSettings.GetSettingOfType<DiagnosticsSettings>());
			Assert.NotNull(AppSettings.GetSettingOfType<RemoteHierarchySettings>());
		}

		// ---- the legacy scripts ----

		[Fact]
		public void TheLegacySceneScriptsRunOnObjectsTheHostPlaces()
		{
			EngineHost.Reset();
			GameObject camera = new GameObject("camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			// The fish's clock stands still (speedmult 0): it rests at its bob's top, its wave at its start phase.
			FishMotion fish = Place<FishMotion>("fish", f => { AddGrid(f.gameObject); f.speedmult = 0f; });
			// A jelly whose pulse stands still (speed 0) rises half its top speed every frame.
			Jellyfish jelly = Place<Jellyfish>("jelly", j => { AddGrid(j.gameObject); j.vertHor = 2f; j.vertVert = 2f; j.speed = 0f; });
			dolphin dolphin = Place<dolphin>("dolphin", d => { AddGrid(d.gameObject); d.vertHor = 2f; d.vertVert = 2f; d.curvature = 0.5f; });
			TimedObjectDestructor bubbles = Place<TimedObjectDestructor>("bubbles", b => b.detachChildren = true);
			new GameObject("bubble").transform.parent = bubbles.transform;

			EngineHost.RunFor(1.1f);

			Assert.Equal(10f, fish.transform.position.y, 4);
			// 1.5 cycles put the tail a quarter turn after the nose: both lie on the wave's circle of 20.
			Vector3[] fishVertices = fish.GetComponent<MeshFilter>().mesh.vertices;
			Assert.Equal(400f, fishVertices[0].z * fishVertices[0].z + fishVertices[2].z * fishVertices[2].z, 2);
			Assert.Equal(0.03f * Time.frameCount, jelly.transform.position.y, 4);
			float t = Time.realtimeSinceStartup;
			Assert.Equal(10f * Mathf.Cos(t), dolphin.transform.position.y, 4);
			// The head column stays; the middle row's tail bends by curvature times (wave + cos wave).
			Vector3[] dolphinVertices = dolphin.GetComponent<MeshFilter>().mesh.vertices;
			float wave = Mathf.Sin(0.6f * t);
			Assert.Equal(Grid()[5], dolphinVertices[5]);
			Assert.Equal(0.5f * (wave + Mathf.Cos(wave)), dolphinVertices[3].z, 4);
			Assert.True(bubbles == null);
			Assert.Null(GameObject.Find("bubble").transform.parent);
		}

		// ---- helpers: what the scenes hold ----

		// The start's first scene on a new device, without the expansion file.
		private static void OpenWithoutExpansionFile()
		{
			Boot.UseNewDataFolder();
			EngineHost.Reset();
			Scenes.Open();
		}

		// A scene object with T, its inspector values set before it wakes.
		private static T Place<T>(string name, Action<T> inspector, params Type[] components) where T : MonoBehaviour
		{
			GameObject go = new GameObject(name, components);
			go.SetActive(false);
			T behaviour = go.AddComponent<T>();
			if (inspector != null)
			{
				inspector(behaviour);
			}
			go.SetActive(true);
			return behaviour;
		}

		// Another device: the HiDPI utilities read the display once per launch.
		private static void NewDevice()
		{
			typeof(ScreenScaleUtility).GetField("cachedScale", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			typeof(ScreenClassUtility).GetField("cachedScreenClass", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		private static ScreenClass ScreenClassOf(int width, int height)
		{
			EngineHost.SetScreen(width, height);
			return AndroidScreenClassProvider.ScreenClass;
		}

		private static GameObject AddQuad(GameObject go)
		{
			Mesh quad = new Mesh();
			quad.vertices = new Vector3[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
			go.AddComponent<MeshFilter>().sharedMesh = quad;
			go.AddComponent<MeshRenderer>();
			return go;
		}

		// A 3x3 vertex grid, rows of three, as the creature meshes are laid out.
		private static Vector3[] Grid()
		{
			Vector3[] grid = new Vector3[9];
			for (int i = 0; i < 9; i++)
			{
				grid[i] = new Vector3(i % 3, i / 3, 0f);
			}
			return grid;
		}

		private static void AddGrid(GameObject go)
		{
			Mesh mesh = new Mesh();
			mesh.vertices = Grid();
			go.AddComponent<MeshFilter>().sharedMesh = mesh;
		}

		// Runs frames (the server answers from the main thread) until a whole answer has come.
		private static string ReadAnswer(TcpClient client)
		{
			for (int frame = 0; frame < 500 && client.Available < 4; frame++)
			{
				EngineHost.Step();
				Thread.Sleep(2);
			}
			NetworkStream stream = client.GetStream();
			stream.ReadTimeout = 5000;
			byte[] header = new byte[4];
			stream.ReadExactly(header, 0, 4);
			byte[] body = new byte[(header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3]];
			stream.ReadExactly(body, 0, body.Length);
			return Encoding.UTF8.GetString(body);
		}
	}
}
