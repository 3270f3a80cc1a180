using UnityEngine;
using System.Collections.Generic;

namespace pelrarix
{
	/// <summary>
	/// A grid of squares over the level; each cell lists the clusters touching it.
	/// </summary>
	public class QuantizedMap
	{
		private float squareWidth, squareHeight;
		private float overallWidth, overallHeight;
		private bool isMapLayered;
		private int numOfQuadWidth, numOfQuadHeight;
		private DictionaryOfDictionary dict;

		public QuantizedMap (float sWidth, float sHeight, float oWidth, float oHeight, bool isMapLayered)
		{
			this.squareWidth = sWidth;
			this.squareHeight = sHeight;
			this.overallWidth = oWidth;
			this.overallHeight = oHeight;
			this.isMapLayered = isMapLayered;

			// Cell counts are floored, so a width of 10 with squares of 3 gives 3 cells and the
			// leftover strip maps to the last one.
			numOfQuadWidth = (int)Mathf.Floor (overallWidth / squareWidth);
			numOfQuadHeight = (int)Mathf.Floor (overallHeight / squareHeight);
			dict = new DictionaryOfDictionary (isMapLayered);
		}

		public int Width {
			get { return numOfQuadWidth; }
		}

		public int Height {
			get { return numOfQuadHeight; }
		}

		public float SquareWidth {
			get { return squareWidth; }
		}

		public float SquareHeight {
			get { return squareHeight; }
		}


		public float OverallWidth {
			get { return overallWidth; }
		}

		public float OverallHeight {
			get { return overallHeight; }
		}

		/// <summary>
		/// Adds the object onto the map based on X and Y.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="width"> This is the width, spanned from x, that will be used to determine where this object is at.</param>
		/// <param name="height"> This is the height, divided by 2, that will be used to determine where this object is at.</param>
		/// <param name="prefabId">Prefab identifier.</param>
		public PositionRotationCluster AddObject (float x, float y, float width, float height, byte layer, bool isIntangible, byte prefabId, string poolGroupName, int poolObjId)
		{		
			// Indices are clamped, so an object reaching past the map edge still occupies the
			// border cells.
			int xLowerBound = GetIFromX (x);
			int xUpperBound = GetIFromX (x + width);
			// The object spans x to x+width but is centred vertically on y.
			int yLowerBound = GetJFromY (y - height / 2);
			int yUpperBound = GetJFromY (y + height / 2);

			bool isCurrentlyAvailable = true;
			//Check to see whether the area is available.
			for (int i = xLowerBound; i <= xUpperBound && isCurrentlyAvailable; i++) {
				for (int j = yLowerBound; j <= yUpperBound && isCurrentlyAvailable; j++) {
					isCurrentlyAvailable = dict.CanAdd (i, j, layer, isIntangible);
				}
			}

			if (isCurrentlyAvailable) {
				PositionRotationCluster prc = new PositionRotationCluster (layer, isIntangible, prefabId, poolGroupName, poolObjId);

				for (int i = xLowerBound; i <= xUpperBound; i++) {
					for (int j = yLowerBound; j <= yUpperBound; j++) {
						dict.Add (i, j, prc);
					}
				}

				return prc;
			}

			return null;
		}

		/// <summary>
		/// Gets the X and Y by the i and j coordinate of the map.
		/// </summary>
		/// <returns>The float[] of X and Y x = [0], y = [1] .</returns>
		/// <param name="i">The column/vertical index of map.</param>
		/// <param name="j">The row/horizontal index of map.</param>
		public float[] GetXYByIJ (int i, int j) {
			float[] ans = new float[2];
			// X gives the cell centre but y gives the cell's lower edge.
			ans [0] = i * squareWidth + squareWidth / 2;
			ans [1] = j * squareHeight;
			return ans;
		}

		/// <summary>
		/// Gets the i by the x value.
		/// </summary>
		/// <returns>I index.</returns>
		/// <param name="x">The x coordinate.</param>
		public int GetIFromX (float x) {
			// Out-of-range values clamp to the nearest edge cell, so every call returns a valid
			// index.
			int indexResult = (int)Mathf.Floor (x / squareWidth);
			//If negative, push i to the first i.
			if (indexResult < 0)
				return 0;
			//If too high, push it to the closest i.
			if (indexResult >= numOfQuadWidth)
				return numOfQuadWidth - 1;
			return indexResult;
		}

		/// <summary>
		/// Gets the j by the y value.
		/// </summary>
		/// <returns>J index.</returns>
		/// <param name="y">The y coordinate.</param>
		public int GetJFromY (float y) {
			// Like GetIFromX, this clamps to 0 or the last row.
			int indexResult = (int)Mathf.Floor (y / squareHeight);
			//If negative, push j to the first j.
			if (indexResult < 0)
				return 0;
			//If too high, push it to the closest j.
			if (indexResult >= numOfQuadHeight)
				return numOfQuadHeight - 1;
			return indexResult;
		}
		/// <summary>
		/// This method gets the x1, y1, x2, y2 by given x, y, width and height of an object.
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		/// <param name="x1"> Upper left corner.</param>
		/// <param name="y1"> Upper left corner.</param>
		/// <param name="x2"> Lower right corner.</param>
		/// <param name="y2"> Lower right corner.</param>
		public void GetObjectCoordinates (float x, float y, float width, float height, out int x1, out int y1, out int x2, out int y2) {
			// Here x and y are treated as the centre of the rectangle.
			x1 = GetIFromX(x - width / 2);
			y1 = GetJFromY(y - height / 2);
			x2 = GetIFromX(x + width / 2);
			y2 = GetJFromY(y + height / 2);
		}

		/// <summary>
		/// This method receives the list of prefabs within the given space. We will be spwaning this list.
		/// </summary>
		/// <returns>The state of the tile.</returns>
		/// <param name="x"> Upper left corner.</param>
		/// <param name="y"> Upper left corner.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		public List<PositionRotationCluster> GetPositionRotationClusterList (float x, float y, float width, float height) {
			
			// A size of -1 means the whole map.
			if ( width == -1)
				width = overallWidth;
			if (height == -1)
				height = overallHeight;
			
			// Bounds are inclusive, so a rectangle exactly on a cell boundary also includes the
			// next cell.
			int xLowerBound = GetIFromX(x);
			int xUpperBound = GetIFromX(x + width);
			int yLowerBound = GetJFromY(y);
			int yUpperBound = GetJFromY(y + height);

			List<PositionRotationCluster> ans = new List<PositionRotationCluster> ();

			for (int i = xLowerBound; i <= xUpperBound; i++) {
				for (int j = yLowerBound; j <= yUpperBound; j++) {
					// An object covering several cells appears once per cell, so the list can hold
					// duplicates.
					ans.AddRange(dict.GetPrefabs(i, j));
				}
			}

			return ans;
		}

		public List<PositionRotationCluster> GetPositionRotationClusterList (float x, float y, float width, float height, Vector3 move) {
			int xLowerBound, yLowerBound, xUpperBound, yUpperBound;
			GetObjectCoordinates (x, y, width, height, out xLowerBound, out yLowerBound, out xUpperBound, out yUpperBound);

			float movedX, movedY;
			int movedXLowerBound, movedYLowerBound, movedXUpperBound, movedYUpperBound;

			movedX = x + move.x;
			movedY = y + move.y;

			GetObjectCoordinates (movedX, movedY, width, height, out movedXLowerBound, out movedYLowerBound, out movedXUpperBound, out movedYUpperBound);

			List<PositionRotationCluster> ans = new List<PositionRotationCluster> ();

			for (int j = movedYLowerBound; j <= movedYUpperBound; j++) {
				for (int i = movedXLowerBound; i <= movedXUpperBound; i++) {
					// Cells already inside the current rectangle are skipped; only the strip
					// gained by the move is returned.
					if (j < yLowerBound || j > yUpperBound || i < xLowerBound || i > xUpperBound)
						ans.AddRange (dict.GetPrefabs(i, j));
				}
			}

			return ans;

		}

		public bool IsRectangleCross (float playerX, float playerY, float playerWidth, float playerHeight,
									 float prefabX, float prefabY, float prefabWidth, float prefabHeight) {
			int playerXLowerBound, playerYLowerBound, playerXUpperBound, playerYUpperBound;
			GetObjectCoordinates (playerX, playerY, playerWidth, playerHeight, out playerXLowerBound, out playerYLowerBound, out playerXUpperBound, out playerYUpperBound);

			int prefabXLowerBound, prefabYLowerBound, prefabXUpperBound, prefabYUpperBound;
			GetObjectCoordinates (prefabX, prefabY, prefabWidth, prefabHeight, out prefabXLowerBound, out prefabYLowerBound, out prefabXUpperBound, out prefabYUpperBound);

			int minX, maxX, minY, maxY;
			minX = Mathf.Min(playerXLowerBound, prefabXLowerBound);
			maxX = Mathf.Max (playerXUpperBound, prefabXUpperBound);
			minY = Mathf.Min (playerYLowerBound, prefabYLowerBound);
			maxY = Mathf.Max (playerYUpperBound, prefabYUpperBound);

			// Rectangles are apart when their combined cell span exceeds the cells their summed
			// sizes cover plus one cell.
			if (GetIFromX (playerWidth + prefabWidth) + 1 < maxX - minX)
				return false;
			if (GetJFromY (playerHeight + prefabHeight) + 1 < maxY - minY)
				return false;
			return true;
		}

		/// <summary>
		/// Maps column index to row index to the clusters in that cell.
		/// </summary>
		private class DictionaryOfDictionary {
			bool isLayered;

			Dictionary<int, Dictionary<int, List<PositionRotationCluster>>> dict;

			public DictionaryOfDictionary (bool isLayered) {
				this.isLayered = isLayered;
				dict = new Dictionary<int, Dictionary<int, List<PositionRotationCluster>>> ();
			}

			/// <summary>
			/// Determines whether this instance can add the given key and keyPosRot.
			/// </summary>
			/// <returns><c>true</c> if this instance can add the specified key and keyPosRot; otherwise, <c>false</c>.</returns>
			/// <param name="key">Key.</param>
			/// <param name="keyPosRot">Key position rotation.</param>
			public bool CanAdd (int key, int keyPosRot, byte layer, bool isIntangible) {
				// A missing column or row throws KeyNotFoundException, which is treated as an
				// empty, addable cell.
				try {
					List<PositionRotationCluster> prc = dict [key] [keyPosRot];
					// An unlayered map allows only one cluster per cell.
					if (!isLayered)
						return (prc == null || prc.Count == 0);

					return CanAddPrefabToList(prc, layer, isIntangible);
				} catch (System.Collections.Generic.KeyNotFoundException) {
				}

				return true;

			}

			/// <summary>
			/// Adds the given key and keyPosRot.
			/// </summary>
			/// <param name="key">Key.</param>
			/// <param name="keyPosRot">Key position rotation.</param>
			public void Add (int key, int keyPosRot, PositionRotationCluster prc) {
				Dictionary<int, List<PositionRotationCluster>> second;
				List<PositionRotationCluster> third;
				if (dict.TryGetValue (key, out second)) { //If first value exists
					if (second.TryGetValue (keyPosRot, out third)) {
						// The same cluster is not added twice to a cell.
						if (!third.Contains (prc))
							third.Add (prc);
					} else {
						third = new List<PositionRotationCluster> ();
						third.Add (prc);
						second.Add (keyPosRot, third); //If second value under first doesn't exist
					}
				} else {
					second = new Dictionary<int, List<PositionRotationCluster>> ();
					third = new List<PositionRotationCluster> ();
					third.Add(prc);
					second.Add (keyPosRot, third);
					dict.Add (key, second); //If second value doesn't exist
				}				
			}

			private int ListContainsValue (List<PositionRotationCluster> arr, PositionRotationCluster val) {
				if (arr == null)
					return -1; //The array doesn't exist
				for (int i = 0; i < arr.Count; i++) {
					if (arr[i].Compare(val))
						return i;
				}
				return -1; //If we can't find
			}

			private bool CanAddPrefabToList (List<PositionRotationCluster> arr, byte layer, bool isIntangible) {
				if (arr == null)
					return true; //The array doesn't exist
				for (int i = 0; i < arr.Count; i++) {
					// A cell blocks only a solid object on the same layer when the new object is
					// also solid; intangible objects always share.
					if (arr[i].layer == layer && !arr[i].isIntangible && !isIntangible)
						return false;
				}
				return true; //If we can't find an overlapping layer spot
			}
			public List<PositionRotationCluster> GetPrefabs (int key, int keyPosRot) {
				List<PositionRotationCluster> prc = new List<PositionRotationCluster> ();
				Dictionary<int, List<PositionRotationCluster>> second = new Dictionary<int, List<PositionRotationCluster>> ();
				if (dict.TryGetValue(key, out second) && second.TryGetValue(keyPosRot, out prc))
					return prc;
				// A fresh empty list is returned for missing cells so callers may add ranges
				// without null checks.
				return new List<PositionRotationCluster> ();
			}

			public void LogAll () {
				Debug.Log ("--DictOfDict--");
				Debug.Log ("id1\tid2\tprefab");
				foreach (int key1 in dict.Keys) {
					foreach (int key2 in dict[key1].Keys) {
						for (int i = 0; i < dict[key1][key2].Count; i++) {
							Debug.Log (key1 + "\t" + key2 + "\t" + dict[key1][key2][i].prefabId);
						}
					}
				}
				Debug.Log ("-------------");
			}
		}
	}
}
