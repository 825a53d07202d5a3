/*
 * Serializable inspector entry giving one rotate window its show rules.
 */
using System;
using UnityEngine;

[Serializable]
public class RotateWindowInfo
{
    public RotateWindowBase window;
    public bool availableFirstRun;
    public Int32 showChance = 50;
    public bool availableBattleExit = true;
}
