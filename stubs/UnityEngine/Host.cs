// A plain stand-in for the Unity engine: the host's calls, with which a program that is not Unity
// builds the scenes, makes assets, runs frames, presses buttons, reports contacts and clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float wait;
		}

		public static readonly List<GameObject> scene = new List<GameObject>();
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static readonly List<string> labels = new List<string>();
		public static Action<int> buildScene;

		internal static readonly List<GameObject> doomed = new List<GameObject>();
		internal static int sceneToLoad = -1;
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<(GameObject a, GameObject b, Vector3 normal)> contacts = new List<(GameObject, GameObject, Vector3)>();

		// the scene's objects go and the host builds scene index; one that a script asks for loads as the next frame begins
		public static void LoadScene(int index)
		{
			scene.ToList().ForEach(Drop);
			contacts.Clear();
			routines.Clear();
			buildScene(index);
		}

		// takes a GameObject out of the scene: a prefab
		public static GameObject MakeAsset(GameObject prefab)
		{
			prefab.transform.children.ForEach(c => MakeAsset(c.gameObject));
			scene.Remove(prefab);
			return prefab;
		}

		public static void Press(string button, float axis)
		{
			Input.button = button;
			Input.axis = axis;
		}

		// a contact with a normal as a sees it; b gets it reversed
		public static void Touch(GameObject a, GameObject b, Vector3 normal)
		{
			Collider colliderA = a.GetComponent<Collider>(), colliderB = b.GetComponent<Collider>();
			if ((colliderA != null && colliderA.isTrigger) || (colliderB != null && colliderB.isTrigger))
			{
				Send(a, "OnTriggerEnter", colliderB);
				Send(b, "OnTriggerEnter", colliderA);
				return;
			}
			contacts.Add((a, b, normal));
			Collide("OnCollisionEnter", a, b, normal);
		}

		public static void Part(GameObject a, GameObject b)
		{
			foreach (var c in contacts.FindAll(c => (c.a == a && c.b == b) || (c.a == b && c.b == a)))
			{
				contacts.Remove(c);
				Collide("OnCollisionExit", c.a, c.b, c.normal);
			}
		}

		public static void Frame(float step)
		{
			if (sceneToLoad >= 0)
			{
				LoadScene(sceneToLoad);
				sceneToLoad = -1;
			}
			Time.deltaTime = step * Time.timeScale;
			List<MonoBehaviour> all = scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (MonoBehaviour b in all.Where(b => !b.started && Live(b)))
			{
				b.started = true;
				Send(b, "Start", null);
			}
			Call(all, "Update");
			foreach (Routine r in routines.ToArray())
			{
				if ((r.wait -= Time.deltaTime) <= 0 && !Step(r))
				{
					routines.Remove(r);
				}
			}
			foreach (Component c in scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
			{
				if (c is Rigidbody body)
				{
					body.transform.position += body.velocity * Time.deltaTime;
				}
				(c as Animation)?.Advance(Time.deltaTime);
			}
			foreach (var c in contacts.ToArray())
			{
				Collide("OnCollisionStay", c.a, c.b, c.normal);
			}
			Call(all, "LateUpdate");
			labels.Clear();
			Call(all, "OnGUI");
			foreach (GameObject g in doomed)
			{
				g.transform.parent?.children.Remove(g.transform);
				Drop(g);
			}
			doomed.Clear();
			contacts.RemoveAll(c => c.a.destroyed || c.b.destroyed);
			routines.RemoveAll(r => r.owner.destroyed);
			Input.button = null;
		}

		// runs to the first yield at once; stops with its owner's object, not when the owner is disabled
		internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine r = new Routine { owner = owner, body = body };
			if (Step(r))
			{
				routines.Add(r);
			}
		}

		static bool Step(Routine r)
		{
			try
			{
				if (!r.body.MoveNext())
				{
					return false;
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e);
				return false;
			}
			r.wait = (r.body.Current as WaitForSeconds)?.seconds ?? 0;
			return true;
		}

		static bool Live(Behaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

		static void Call(List<MonoBehaviour> all, string message)
		{
			foreach (MonoBehaviour b in all.Where(b => b.started && Live(b)))
			{
				Send(b, message, null);
			}
		}

		// a hears of b with the normal as a sees it, b of a with it reversed
		static void Collide(string message, GameObject a, GameObject b, Vector3 normal)
		{
			Send(a, message, new Collision(b, normal));
			Send(b, message, new Collision(a, normal * -1));
		}

		static void Send(GameObject g, string message, object argument)
		{
			g.components.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message, argument));
		}

		// messages are found by name, private ones too; an exception is told and the frame goes on, as in Unity
		static void Send(MonoBehaviour b, string message, object argument)
		{
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { argument });
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine(e.InnerException);
			}
		}

		static void Drop(GameObject g)
		{
			g.transform.children.ForEach(c => Drop(c.gameObject));
			g.components.ForEach(c => c.destroyed = true);
			g.destroyed = true;
			scene.Remove(g);
		}
	}
}

namespace UnityEngine.UI
{
	public partial class Button
	{
		// the host's: what a click on the button calls
		public Action onClick;
	}
}
