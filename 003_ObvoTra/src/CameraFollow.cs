using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField] private Transform player;
    [SerializeField] private float followSpeed = 6;
    [SerializeField] Vector3 offset;

    [SerializeField] float minX;
    [SerializeField] float maxX;

    float halfWidth;
    Camera cam;

    void Start()
    {
        cam = GetComponent<Camera>();

        // حساب عرض دوربین در جهان بر اساس سایز  و  بزرگنمایی دوربین
        float camHeight = cam.orthographicSize * 2f;
        float camWidth = camHeight * cam.aspect;
        // For example, orthographicSize 5 at a 16:9 aspect gives a width of about 17.8, so
        // halfWidth is about 8.9.
        halfWidth = camWidth / 2f;
    }

    
    void LateUpdate()
    {
        // The clamp keeps the camera's edges inside minX to maxX, not just its centre.
        float x = player.position.x + offset.x;
        float y = player.position.y + offset.y;

        // محدود کردن نسبت به مقدار های داده شده 
        if(x < minX + halfWidth)
            x = minX + halfWidth;
        else if(x > maxX - halfWidth)
            x = maxX - halfWidth;

        // Z is fixed at -10 so the camera stays in front of the 2D scene.
        Vector3 pos = new Vector3(x, y, -10);

        transform.position = Vector3.Lerp(transform.position, pos, followSpeed * Time.deltaTime);
    }
}
