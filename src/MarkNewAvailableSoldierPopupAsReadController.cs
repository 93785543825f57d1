/*
 * Clears "new unlockable soldier" markers on PlayerModel from a SoldierEvent: soldier id 0 empties
 * the whole newUnlockableSoldierIds collection, and any other id removes only that soldier if
 * present.
 */
using System.Collections.Generic;
using CyneTor.Event;
using CyneTor.Model;
using RenleTia;
using Valmetec.Controller;
using UnityEngine;


public class MarkNewAvailableSoldierPopupAsReadController : AbstractController
{
    PlayerModel _playerModel;

    public MarkNewAvailableSoldierPopupAsReadController()
    {

    }

    public override void CreationComplete()
    {
        _playerModel = GetModel<PlayerModel>();
    }

    public override void Execute()
    {
        SoldierEvent soldierEvent = GetEvent<SoldierEvent>();
        // Id 0 is treated as every soldier; an id not in the collection changes nothing.
        if (soldierEvent.soldierId == 0)
        {
            _playerModel.newUnlockableSoldierIds.Clear();
        }
        else if (_playerModel.newUnlockableSoldierIds.Contains(soldierEvent.soldierId))
        {
            _playerModel.newUnlockableSoldierIds.Remove(soldierEvent.soldierId);
        }
    }

    public override void Reset()
    {
        //Nothing to do because the class has no state
    }
}
