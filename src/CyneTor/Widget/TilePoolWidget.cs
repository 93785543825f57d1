/*
 * Generic pool of tile components made from one prefab and parented to this object. Tiles are
 * created on demand and reactivated when fetched, and EndOfRefresh hides every tile past the used
 * count.
 */
using System.Collections.Generic;

using UnityEngine;

namespace CyneTor.Widget {
  public class TilePoolWidget<T> : MonoBehaviour{
    [SerializeField]
    protected GameObject _tilePrefab = null;

    protected List<T> _tiles = new List<T>();

    public virtual void Init() {

    }

    public virtual T GetTile(int index, params object[] args) {
      // AddTile appends a single tile, so index may be at most the current count: with 2 tiles,
      // GetTile(2) creates tile 2.
      if(this._tiles.Count <= index) {
        AddTile(index, args);
      }

      ((_tiles[index] as MonoBehaviour).gameObject).SetActive(true);

      return this._tiles[index];
    }

    protected virtual void AddTile(int index, params object[] args) {
      this._tiles.Add(((GameObject)Instantiate(this._tilePrefab)).GetComponent<T>());
      (this._tiles[index] as MonoBehaviour).transform.SetParent(this.transform);
      (this._tiles[index] as MonoBehaviour).transform.localScale = Vector3.one;
    }

    public virtual void EndOfRefresh(int nbUsedTiles = 0) {
      for(int i = nbUsedTiles; i < this._tiles.Count; i++) {
        HideTile(i);
      }
    }

    public void HideTile(int index) {
      (this._tiles[index] as MonoBehaviour).gameObject.SetActive(false);
    }
  }
}
