using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace pelrarix{
	[System.Serializable]
	public abstract class Spawner : ScriptableObject{
		
		public abstract void OnUpdate();
		public bool 		Active{get;set;}
		public IPool 		Pool{get;set;}
	}
}
