/*
 * Declares a MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;
using DG.Tweening;
using Firebase.Analytics;

public class GamePlayLogic : MonoBehaviour
{
   
}
