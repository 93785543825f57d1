/*
 * Shows and hides small notification badges on UI widgets by pooling instances of one prefab and
 * attaching each instance to a widget's transform. Start must run first, because it loads the
 * prefab, sets the pool index to 0 and subscribes to application state changes. Each show or hide
 * is reported through badgeNotificationUpdated. On every application state change, all badges are
 * hidden and the transform-to-badge mapping is dropped, so pool objects are reused from the start.
 */
using UnityEngine;
using System.Collections.Generic;
using Valmetec;
using Valmetec.Service;
using RenleTia;
using Signal;
using CyneTor.Type;
using CyneTor.Enum;

namespace CyneTor.Service
{

  public class BadgeNotificationService : AbstractService
  {
    /// <summary>
    /// Anchored offsets of a badge within its parent, one per badge type; the classic offset covers
    /// any type without its own case.
    /// </summary>
    static readonly Vector2 CLASSIC_MARGIN_VECTOR = new Vector2(10, 12);
    static readonly Vector2 ICON_MARGIN_VECTOR = new Vector2(0, -12);
    static readonly Vector2 ICON_SMALL_MARGIN_VECTOR = new Vector2(4, -5);
    static readonly Vector2 TEXT_MARGIN_VECTOR = new Vector2(26, 12);
    static readonly Vector2 HEADER_HUB_BUTTON = new Vector2(-61, 10);    

    private GameObject _sourceObject;
    private ValmetecHistory.Model.ApplicationStateHistoryModel _applicationStateHistoryModel;
    
    private List<GameObject> _gameObjectPool = new List<GameObject>();
    /// <summary>
    /// Maps a widget transform to the pool slot of its badge, so a widget keeps the same badge
    /// across hide and show.
    /// </summary>
    private Dictionary<Transform, int> _transformToIndex = new Dictionary<Transform, int>();
    /// <summary>
    /// Next pool slot to hand out; slots below it are in use. Start and each state change reset it
    /// to 0.
    /// </summary>
    private int _poolIndex = int.MinValue;

    private Signal<Transform, bool> _badgeNotificationUpdated = new Signal<Transform, bool>();
    public Signal<Transform, bool> badgeNotificationUpdated
    {
      get { return _badgeNotificationUpdated; }
    }

    public BadgeNotificationService() : base()
    {}

    public override void Start()
    {
      updateMode = ServiceUpdateMode.NEVER_BUT_TICK;

      _applicationStateHistoryModel = this.GetModel<ValmetecHistory.Model.ApplicationStateHistoryModel>();
      _applicationStateHistoryModel.applicationStateChanged.Bind(ApplicationStateChangedHandler);

      _poolIndex = 0;
      _sourceObject = Resources.Load<GameObject>("Prefabs/UI/NotifPrefab");
    }

    public void DisplayBadgeNotification(IBadgeNotification widget, bool active)
    {
      Transform transform = widget.GetBadgeNotificationTransform();
      BadgeNotificationTypeEnum badgeNotificationType = widget.GetBadgeNotificationType();

      if (active)
      {
        if (!_transformToIndex.ContainsKey(transform))
        {
          // The pool grows only when every existing object is taken. For example, with 3 pooled
          // objects and an index of 3, a fourth object is created.
          if (_poolIndex >= _gameObjectPool.Count)
          {
            GameObject instanciatedObject = GameObject.Instantiate(_sourceObject);

            instanciatedObject.GetComponent<UnityEngine.UI.Image>().color = Helper.CustomColorHelper.PUR_RED;
            _gameObjectPool.Add(instanciatedObject);
          }

          RectTransform notif = _gameObjectPool[_poolIndex].GetComponent<RectTransform>();
          // Passing false keeps the anchored offset relative to the new parent. A reused object
          // moves away from whichever widget held it before.
          notif.SetParent(transform, false);
          _transformToIndex[transform] = _poolIndex;

          switch (badgeNotificationType)
          {
            case BadgeNotificationTypeEnum.ICON:
              notif.anchoredPosition = ICON_MARGIN_VECTOR;
              break;
            case BadgeNotificationTypeEnum.TEXT:
              notif.anchoredPosition = TEXT_MARGIN_VECTOR;
              break;
            case BadgeNotificationTypeEnum.ICON_SMALL:
              notif.anchoredPosition = ICON_SMALL_MARGIN_VECTOR;
              break;
            case BadgeNotificationTypeEnum.HEADER_BUTTON:
              notif.anchoredPosition = HEADER_HUB_BUTTON;
              break;
            default:
              notif.anchoredPosition = CLASSIC_MARGIN_VECTOR;
              break;
          }

          _poolIndex += 1;
        }
        
        _gameObjectPool[_transformToIndex[transform]].SetActive(true);

        _badgeNotificationUpdated.Execute(transform, true);
      }
      else
      {
        // Hiding a widget that never had a badge does nothing and fires no signal.
        if (_transformToIndex.ContainsKey(transform))
        {
          _gameObjectPool[_transformToIndex[transform]].SetActive(false);
          _badgeNotificationUpdated.Execute(transform, false);
        }
      }

    }

    public override void Update()
    {}

    private void ApplicationStateChangedHandler(int state)
    {
      _poolIndex = 0;
      _transformToIndex.Clear();

      for (int i = 0, len = _gameObjectPool.Count; i < len; ++i)
      {
        _gameObjectPool[i].SetActive(false);
      }
    }

    public override void Destroy()
    { }
  }
}
