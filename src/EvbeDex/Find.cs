using UnityEngine;

namespace EvbeDex
{
	/// <summary>
	/// Looks up the objects and components that a behaviour expects in its scene. `ctx` is the
	/// asking object; it names the asker in the error, and where no GameObject is given, the
	/// search starts at ctx's own GameObject (ctx is then a Component or a GameObject).
	///
	/// A child is named by a path of names as in the scene hierarchy, "Canvas/Text": each name is a
	/// direct child of the one before, the empty path is the object itself, and a path starting
	/// with "/" begins at a scene root object. Anything not found is logged as an error and
	/// answered with null.
	/// </summary>
	public static class Find
	{
		public static GameObject ChildByName (object ctx, string path)
		{
			return ChildByName (ctx, GameObjectOf (ctx), path);
		}

		public static GameObject ChildByName (object ctx, GameObject parent, string path)
		{
			Transform child = ChildTransformByName (ctx, parent.transform, path);
			return child == null ? null : child.gameObject;
		}

		public static Transform ChildTransformByName (object ctx, string path)
		{
			return ChildTransformByName (ctx, GameObjectOf (ctx).transform, path);
		}

		public static Transform ChildTransformByName (object ctx, Transform parent, string path)
		{
			Transform child = FollowPath (parent, path);
			if (child == null) {
				Debug.LogErrorFormat ("{0}: no object \"{1}\" from \"{2}\"", ctx, path, parent.name);
			}
			return child;
		}

		public static T ComponentOnGameObject<T> (object ctx)
		{
			return ComponentOnGameObject<T> (ctx, GameObjectOf (ctx));
		}

		public static T ComponentOnGameObject<T> (this GameObject gameObject)
		{
			return ComponentOnGameObject<T> (gameObject, gameObject);
		}

		public static T ComponentOnGameObject<T> (object ctx, GameObject gameObject)
		{
			T component = gameObject.GetComponent<T> ();
			if (component == null) {
				Debug.LogErrorFormat ("{0}: no {1} on \"{2}\"", ctx, typeof (T).Name, gameObject.name);
			}
			return component;
		}

		public static T ComponentOnChild<T> (object ctx, string path)
		{
			return ComponentOnChild<T> (ctx, GameObjectOf (ctx), path);
		}

		public static T ComponentOnChild<T> (this GameObject gameObject, string path)
		{
			return ComponentOnChild<T> (gameObject, gameObject, path);
		}

		public static T ComponentOnChild<T> (object ctx, GameObject parent, string path)
		{
			GameObject child = ChildByName (ctx, parent, path);
			return child == null ? default (T) : ComponentOnGameObject<T> (ctx, child);
		}

		/// <summary>
		/// Includes the object itself, as the engine's GetComponentInChildren does.
		/// </summary>
		public static T ComponentInChildren<T> (object ctx)
		{
			return ComponentInChildren<T> (ctx, GameObjectOf (ctx));
		}

		public static T ComponentInChildren<T> (this GameObject gameObject)
		{
			return ComponentInChildren<T> (gameObject, gameObject);
		}

		public static T ComponentInChildren<T> (object ctx, GameObject gameObject)
		{
			T component = gameObject.GetComponentInChildren<T> ();
			if (component == null) {
				Debug.LogErrorFormat ("{0}: no {1} on \"{2}\" or its children", ctx, typeof (T).Name, gameObject.name);
			}
			return component;
		}

		/// <summary>
		/// The component on the object, added when it has none; never fails.
		/// </summary>
		public static T ComponentOrCreate<T> (this GameObject gameObject) where T : Component
		{
			T component = gameObject.GetComponent<T> ();
			if (component == null) {
				component = gameObject.AddComponent<T> ();
			}
			return component;
		}

		static GameObject GameObjectOf (object ctx)
		{
			if (ctx is GameObject) {
				return (GameObject)ctx;
			}
			return ((Component)ctx).gameObject;
		}

		static Transform FollowPath (Transform start, string path)
		{
			Transform current = start;
			string[] names = path.Split ('/');
			int first = 0;
			if (path.StartsWith ("/")) {
				// GameObject.Find is not limited to roots, which is close enough for the root
				// names that the callers use.
				GameObject root = GameObject.Find (names [1]);
				if (root == null) {
					return null;
				}
				current = root.transform;
				first = 2;
			}
			for (int i = first; i < names.Length && current != null; i++) {
				if (names [i].Length > 0) {
					current = DirectChild (current, names [i]);
				}
			}
			return current;
		}

		static Transform DirectChild (Transform parent, string name)
		{
			for (int i = 0, count = parent.childCount; i < count; i++) {
				Transform child = parent.GetChild (i);
				if (child.name == name) {
					return child;
				}
			}
			return null;
		}
	}
}
