// A plain stand-in for the Unity engine: time, input, physics, camera, animation, sound, GUI and UI.
// Nothing sounds or draws: these hold the state that the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
	}

	// the host presses one named button for one frame, with an axis value
	public static class Input
	{
		internal static string button;
		internal static float axis;

		/// <summary>
		/// Only the one name that the host pressed this frame reads as down or gives an axis value;
		/// Unity reads each configured button and axis separately.
		/// </summary>
		public static bool GetButtonDown(string buttonName) => buttonName == button;
		public static float GetAxisRaw(string axisName) => axisName == button ? axis : 0;
	}

	public static class Screen
	{
		/// <summary>
		/// The window size is fixed at 800 by 600 here, whereas Unity reports the real window's
		/// size.
		/// </summary>
		public static int width => 800;
		public static int height => 600;
	}

	public static class Resources
	{
		public static Object Load(string path) => Host.assets.TryGetValue(path, out Object asset) ? asset : null;

		public static Object Load(string path, Type systemTypeInstance) => ((GameObject)Load(path)).components.Find(systemTypeInstance.IsInstanceOfType);
	}

	public static class QualitySettings
	{
		static int level;

		/// <summary>
		/// The second argument is ignored and the index is stored unchecked, whereas Unity uses
		/// that argument to decide whether expensive changes such as anti-aliasing are applied.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = index;
		public static int GetQualityLevel() => level;
	}

	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	// a plain view along +z, of a fixed size in the world, over the whole window
	public class Camera : Behaviour
	{
		const float viewWidth = 16, viewHeight = 12;

		public static Camera main => Host.scene.Find(g => g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponent<Camera>() is Camera c && c.enabled)?.GetComponent<Camera>();

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(d.x / viewWidth + 0.5f, d.y / viewHeight + 0.5f, d.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + new Vector3((position.x - 0.5f) * viewWidth, (position.y - 0.5f) * viewHeight, position.z);

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	// no collision detection: the host reports contacts
	public class Rigidbody : Component
	{
		public Vector3 velocity;

		/// <summary>
		/// There is no mass, drag or gravity here, so only this fixed 0.02 scaling applies, whereas
		/// Unity's Rigidbody also divides by mass and applies gravity.
		/// </summary>
		public void AddForce(Vector3 force)
		{
			velocity += force * 0.02f;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
	}

	public struct ContactPoint
	{
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public Transform transform;
		public Rigidbody rigidbody;
		public ContactPoint[] contacts;

		internal Collision(GameObject other, Vector3 normal)
		{
			collider = other.GetComponent<Collider>();
			transform = other.transform;
			rigidbody = other.GetComponent<Rigidbody>();
			contacts = new[] { new ContactPoint { normal = normal } };
		}
	}

	public class AnimationState
	{
		public float time;
		public float length = 1;
		public float normalizedTime => time / length;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationState this[string name]
		{
			get
			{
				if (!states.ContainsKey(name))
				{
					states[name] = new AnimationState();
				}
				return states[name];
			}
		}

		public void Play(string animation)
		{
			playing = animation;
			this[animation].time = 0;
		}

		public bool IsPlaying(string name) => playing == name;

		internal void Advance(float seconds)
		{
			if (playing != null)
			{
				this[playing].time += seconds;
			}
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public float pitch = 1;

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
		}
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class ParticleSystem : Component
	{
		public void Emit(int count)
		{
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		// each renderer, clones too, has a material of its own
		[NonSerialized] public Material material = new Material();
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth, endWidth, time;
	}

	public enum FontStyle { Bold, BoldAndItalic }

	public enum TextAnchor { UpperLeft, MiddleCenter }

	public class GUIStyleState
	{
		public Color textColor;
	}

	public class GUIStyle
	{
		public FontStyle fontStyle;
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle();
	}

	// a label drawn in OnGUI becomes a line of the frame's screen text
	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		public static void Label(Rect position, string text) => Host.labels.Add(text);
		public static void Label(Rect position, string text, GUIStyle style) => Host.labels.Add(text);
	}

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginVertical()
		{
		}

		public static void EndVertical()
		{
		}

		public static void Label(string text) => Host.labels.Add(text);
		public static void Label(string text, GUIStyle style) => Host.labels.Add(text);
	}
}

namespace UnityEngine.UI
{
	public partial class Button : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Text : MonoBehaviour
	{
		public string text;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(int sceneBuildIndex)
		{
			Host.sceneToLoad = sceneBuildIndex;
		}
	}
}

namespace UnityStandardAssets.ImageEffects
{
	public class BlurOptimized : UnityEngine.MonoBehaviour
	{
	}

	public class Fisheye : UnityEngine.MonoBehaviour
	{
	}

	public class VignetteAndChromaticAberration : UnityEngine.MonoBehaviour
	{
	}
}
