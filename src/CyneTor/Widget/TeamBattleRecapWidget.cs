/*
 * Lists recap rows under a root and reuses the row objects across refreshes. Refresh resets the
 * write position, so the next SetRow calls overwrite rows from the first one. Clear hides every
 * row, so rows left over from a longer earlier list stay hidden until they are reused.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CyneTor.Widget
{
  public class TeamBattleRecapWidget : MonoBehaviour
  {
    [SerializeField]
    private GameObject _teamRowRoot = null;
    [SerializeField]
    private GameObject _teamRowPrefab = null;

    private int _index;
    private List<GameObject> _rows = new List<GameObject>();

    private void Awake()
    {
      
    }

    public void SetRow(
      string firstName,
      string secondName,
      Sprite soldierSprite,
      int power,
      int enemyKilled,
      float value,
      float valuePerSecond,
      float percent,
      Color color,
      bool dead,
      bool isMVP,
      bool isGuest = false
    )
    {
      GameObject go = null;

      // A new row is created only when the write position reaches the end of the list; for
      // example, the fourth call with three rows creates one.
      if(this._rows.Count <= _index) {
        go = Instantiate(this._teamRowPrefab, this._teamRowRoot.transform, false);
        this._rows.Add(go);
      }
      else {
        go = this._rows[this._index];
      }

      this._index++;

      go.SetActive(true);
      go.GetComponent<TeamBattleRecapRowWidget>().SetContent(firstName, secondName, soldierSprite, enemyKilled, value, valuePerSecond, percent, color, dead, isMVP, isGuest);      
    }

    public void Refresh()
    {
      this._index = 0;
    }

    public void Clear()
    {
      for(int i = 0; i < this._rows.Count; i++) {
        this._rows[i].SetActive(false);
      }
    }
  }
}
