/*
 * Extensions that pass Component calls on to its GameObject, search ancestors, toggle colliders
 * and manage effects through an FxController on the same object. PlayFx adds the controller on
 * first use; StopFx does nothing and IsPlayFx reports false when the object has none.
 */
using UnityEngine;

namespace DorroNo
{
	public static class ComponentEx
	{
		/// <summary>
		/// The search starts at the parent, so a matching component on this object itself is never
		/// returned; the result is null when no ancestor has one.
		/// </summary>
		public static T FindFirstParentComponent<T>(this Component self) where T : Component
		{
			Transform parent = self.transform.parent;
			while (parent != null)
			{
				T component = parent.GetComponent<T>();
				if (component != null)
					return component;

				parent = parent.transform.parent;
			}

			return null;
		}

		public static string GetHierarchyPath(this Component self)
		{
			return self.gameObject.GetHierarchyPath();
		}

		public static bool IsActiveSelf(this Component self)
		{
			return self.gameObject.activeSelf;
		}

		public static void SetActive(this Component self, bool value)
		{
			self.gameObject.SetActive(value);
		}

		public static void SetEnableTap(this Component self, bool enable)
		{
			Collider[] colliders = self.GetComponents<Collider>();
			foreach (Collider collider in colliders)
			{
				collider.enabled = enable;
			}
			// GetComponentsInChildren also returns this object's own colliders and by default
			// skips inactive children, so colliders under inactive objects keep their state.
			Collider[] childCols = self.GetComponentsInChildren<Collider>();
			foreach (Collider childCol in childCols)
			{
				childCol.enabled = enable;
			}
		}

		public static void PlayFx(this Component self, string prefab, string tag, Transform parent = null)
		{
			// Effects live on this object's controller, so StopFx must be called on the same
			// object that started them.
			FxController destroyer = self.GetComponent<FxController>();
			if (destroyer == null)
				destroyer = self.gameObject.AddComponent<FxController>();
			if (destroyer.CreateFx(prefab, tag, parent))
			{
			}
		}

		public static void StopFx(this Component self, string tag)
		{
			FxController destroyer = self.GetComponent<FxController>();
			if (destroyer != null)
			{
				int count = destroyer.DestroyFx(tag);
			}
		}

		public static void StopFx(this Component self)
		{
			FxController destroyer = self.GetComponent<FxController>();
			if (destroyer != null)
			{
				int count = destroyer.DestroyFx();
			}
		}

		public static bool IsPlayFx(this Component self, string tag)
		{
			FxController destroyer = self.GetComponent<FxController>();
			return destroyer != null && destroyer.Contains(tag);
		}
	}
}
