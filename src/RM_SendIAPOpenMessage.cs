/*
 * Defines RM_SendIAPOpenMessage, a component with an empty OnMouseDown handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

    public class RM_SendIAPOpenMessage : MonoBehaviour
    {
      void OnMouseDown()
      {
    }
    }
