/*
 * Small helpers: a wrapper that exposes a GameObject's own active flag as a read-write property,
 * and extension methods that set or clear HideFlags bits on any Unity object without changing its
 * other bits.
 */
using UnityEngine;
using System;

namespace PrefabEvolution
{ 
	public class GameObjectWrapper
	{ 
		public GameObject target;
		
		public GameObjectWrapper(GameObject target)
		{ 
			this.target = target;
		}
		public bool m_IsActive
		{ 
			get
			{ 
				return target.activeSelf;
			}
			set
			{ 
				target.SetActive(value);
			}
		}
	}
	static internal class PEHideFlagsUtility
	{ 
		static internal void HideFlagsSet(this UnityEngine.Object obj, HideFlags flags, bool value)
		{ 
			if (value)
				AddHideFlags(obj, flags);
			else
				RemoveHideFlags(obj, flags);
		}
		static internal void AddHideFlags(this UnityEngine.Object obj, HideFlags flags)
		{ 
			obj.hideFlags |= flags;
		}
		static internal void RemoveHideFlags(this UnityEngine.Object obj, HideFlags flags)
		{ obj.hideFlags &= ~flags; }
	}
}
