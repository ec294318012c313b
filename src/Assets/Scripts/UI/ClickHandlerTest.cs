/*
 * Logs a message for every pointer click on the object it is attached to, then a second message
 * naming the button when it is the left, middle or right one.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickHandlerTest : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("Click");

        if (eventData.button == PointerEventData.InputButton.Left)
        {
            Debug.Log("Left click");
        }
        else if (eventData.button == PointerEventData.InputButton.Middle)
        {
            Debug.Log("Middle click");
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            Debug.Log("Right click");
        }
    }
}
