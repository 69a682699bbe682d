/*
 * A component with no fields or methods of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_Button_TakeReward : MonoBehaviour
{
}
