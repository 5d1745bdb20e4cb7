/*
 * Defines RM_SendIAPOpenMessage, a component with an empty OnMouseDown handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UMA;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

    public class RM_SendIAPOpenMessage : MonoBehaviour
    {
      void OnMouseDown()
      {
    }
    }
