/*
 * Transform extension helpers for searching a hierarchy. They fetch components from descendants,
 * filter them by tag, and walk up parents to a marker component or to the highest ancestor not
 * named in an exception list. They also destroy children. Descendant collection goes through
 * Utility.GetAllChildren, and GetComponentsWithTag builds on GetComponentsInAllChildren.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TalviNex
{
    public static class TransformExtension
	{
		/// <summary>
		/// Grouping object names; FindRootTransformWithException stops climbing at a transform
		/// whose name equals one of these exactly, including case.
		/// </summary>
		private static string[] _exception = new[]
		{
			"NPCs", "Creatures", "NonCreatures", "Objects", "Environments", "LevelDesign", "Grid", "NonGrid", "Lights",
			"Events", "_Objects", "_LevelDesign", "_Grid", "_NonGrid", "_Lights", "_Environments", "_Creatures", "_NonCreatures", "_NPCs", "_Events"
		};

		public static T GetComponentThroughParentsAndChildren<T>(this Transform transform)
		{
			return Utility.Utility.GetComponentThroughParentsAndChildren<T>(transform);
		}

		/// <summary>
		/// Checks this transform only when includeSelf is set, then all descendants, with at most
		/// one T per transform because TryGetComponent is used. The filter uses the tag of each
		/// component's GameObject.
		/// </summary>
		public static T[] GetComponentsWithTag<T>(this Transform transform, string findTag, bool includeSelf = true) where T : Component
		{
			List<T> list = new List<T>();
			if (includeSelf && transform.TryGetComponent<T>(out var component))
			{
				list.Add(component);
			}

			T[] componentsInChildren = GetComponentsInAllChildren<T>(transform);
			list.AddRange(componentsInChildren);
			List<T> taggedComponents = new List<T>();
			foreach (T item in list)
			{
				if (item.CompareTag(findTag))
				{
					taggedComponents.Add(item);
				}
			}

			return taggedComponents.ToArray();
		}

		/// <summary>
		/// Climbs one parent per call until a transform with ObjectParent is found. Passing the
		/// scene root calls again with a null parent, which returns null.
		/// </summary>
		public static Transform FindObjectParent(this Transform transform)
		{
			if (transform == null)
			{
				return null;
			}

			if (!transform.TryGetComponent<ObjectParent>(out _))
			{
				return transform.parent.FindObjectParent();
			}

			return transform;
		}

		/// <summary>
		/// Returns the highest ancestor-or-self reachable without reaching an exception-named
		/// transform, or null when the start itself has such a name. Example: Objects &gt; House
		/// &gt; Door from Door: Objects yields null, so House returns itself and Door gets House. A
		/// root named House with no parent returns House.
		/// </summary>
		public static Transform FindRootTransformWithException(this Transform transform)
		{
			bool ContainsException(string name)
			{
				foreach (string str in _exception)
				{
					if (name.Equals(str))
					{
						return true;
					}
				}

				return false;
			}

			Transform rootTransform = null;
			if (!ContainsException(transform.name))
			{
				if (transform.parent == null)
				{
					return transform;
				}

				rootTransform = transform.parent.FindRootTransformWithException();
				if (rootTransform == null)
				{
					return transform;
				}
			}

			return rootTransform;
		}

		/// <summary>
		/// Looks only at direct children, in child order, and returns the first match or null.
		/// </summary>
		public static Transform FindChildWithTag(this Transform self, string tag)
		{
			foreach (Transform child in self)
			{
				if (child.CompareTag(tag))
				{
					return child;
				}
			}

			return null;
		}

		/// <summary>
		/// includeSelf is passed through to GetAllChildren; each transform contributes at most one
		/// component.
		/// </summary>
		public static T[] GetComponentsInAllChildren<T>(this Transform transform, bool includeSelf = false)
			where T : Component
		{
			var components = new List<T>();
			var allChildren = new List<Transform>();
			Utility.Utility.GetAllChildren(transform, ref allChildren, includeSelf);

			foreach (var child in allChildren)
			{
				if (child.TryGetComponent<T>(out var component))
				{
					components.Add(component);
				}
			}

			return components.ToArray();
		}

		/// <summary>
		/// Uses activeSelf, so an object under an inactive parent still counts as available.
		/// </summary>
		public static bool IsAvailable(this Transform self)
		{
			return self != null && self.gameObject.activeSelf;
		}

		/// <summary>
		/// Runs from the last child back to the first, so DestroyImmediate in edit mode removing a
		/// child at once does not shift indices still to be visited. In play mode Destroy is
		/// deferred and the children remain until the end of the frame.
		/// </summary>
		public static void DestroyAllChildren(this Transform self)
		{
			for (var i = self.childCount - 1; i >= 0; --i)
			{
				if (Application.isPlaying)
				{
					Object.Destroy(self.GetChild(i).gameObject);
				}
				else
				{
					Object.DestroyImmediate(self.GetChild(i).gameObject);
				}
			}
		}
	}
}
