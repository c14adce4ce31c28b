/*
 * GameObject helpers that build a slash path of names from the root, pick a random color, put the
 * outline material on through ResourceManager and find children by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorroNo
{
	public static class GameObjectEx
	{
		public static string GetHierarchyPath(this GameObject self)
		{
			Stack<string> nameStack = new Stack<string>();

			Transform iter = self.transform;

			do
			{
				// Names are pushed leaf first and popped root first. The builder is seeded with
				// "/" and each name also gets a "/", so Root then Child gives "//Root/Child".
				nameStack.Push(iter.gameObject.name);

				iter = iter.parent;
			} while (iter != null);

			System.Text.StringBuilder sb = new System.Text.StringBuilder("/");
			while (nameStack.Count > 0)
			{
				string name = nameStack.Pop();
				sb.Append("/");
				sb.Append(name);
			}

			return sb.ToString();
		}

		public static void SetRandomColor(this GameObject self)
		{
			Renderer renderer = self.GetComponent<Renderer>();
			if (renderer)
			{
				// Reading renderer.material gives this renderer its own copy of the material, so
				// other objects that share the asset keep their color.
				renderer.material.color = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
			}
		}

		public static void SetSpriteOutline(this GameObject self)
		{
			UISprite sprite = self.GetComponent<UISprite>();
			if (sprite != null)
			{
				sprite.material = ResourceManager.LoadMaterial("SpriteOutline");
				return;
			}

			Renderer renderer = self.GetComponent<Renderer>();
			if (renderer)
			{
				renderer.material = ResourceManager.LoadMaterial("SpriteOutline");
			}
		}

		public static GameObject FindChild(this GameObject self, string name)
		{
			Transform t = self.transform.Find(name);
			return t != null ? t.gameObject : null;
		}

		public static T FindChildComponent<T>(this GameObject self, string name) where T : Component
		{
			Transform t = self.transform.Find(name);
			if (t != null)
			{
				return t.gameObject.GetComponent<T>();
			}

			return null;
		}
	}
}
