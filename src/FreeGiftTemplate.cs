/*
 * Holds the timer panel, reward panel and countdown text that FreeGift toggles and fills.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using DayOfWeekUnity = System.DayOfWeek;

public class FreeGiftTemplate : MonoBehaviour
{
    public GameObject TimerTemplate;
    public GameObject RewardTemplate;

    public Text textField;
}
