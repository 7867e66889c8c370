/*
 * Scrolls a credits panel upward at a steady speed, jumps back to startY once it passes endY, and
 * pauses the scroll while a drag is in progress.
 */
using UnityEngine;

public class CreditsWindow : MonoBehaviour
{
    public GameObject myGameObject;
    public RectTransform contentTransform;
    public float startY;
    public float endY;
    public float speed;

    bool isDragging;

    public void Activate()
    {
        myGameObject.SetActive(true);
    }

    private void OnEnable()
    {
        // The scroll restarts from startY whenever this component is enabled, with x forced to 0.
        contentTransform.anchoredPosition = new Vector2(0, startY);
    }

    public void Deactivate()
    {
        myGameObject.SetActive(false);
    }

    private void Update()
    {
        // DragStarted and DragEnded set this flag; while it is set, there is no auto-scroll and no
        // wrap.
        if (isDragging)
        {
            return;
        }

        Vector2 moveDirection = new Vector2(0, speed * Time.deltaTime); // برای حرکت به بالا، به سمت مثبت محور Y حرکت می‌کنیم
        contentTransform.anchoredPosition += moveDirection;

        // With startY -500, endY 800 and speed 100, one loop takes about 13 seconds.
        if (contentTransform.anchoredPosition.y >= endY)
        {
            contentTransform.anchoredPosition = new Vector2(0, startY);
        }
    }

    public void DragStarted()
    {
        isDragging = true;
    }

    public void DragEnded()
    {
        isDragging = false;
    }
}
