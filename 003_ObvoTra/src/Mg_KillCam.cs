/*
 * Zooms a second camera onto a target for the kill moment. Active freezes the time scale and eases
 * over one unscaled second from the base camera's pose to the target, tilted 30 degrees and zoomed
 * to _zoomTarget. When the zoom finishes, it restores time and plays the shot. LerpBack captures
 * the current pose and eases back to the base camera over another second, after which Deactive
 * hides the camera.
 */
using UnityEngine;

public class Mg_KillCam : MonoBehaviour
{
    [SerializeField] private GameObject m_obj;
    [SerializeField] private Animator m_animator;
    [SerializeField] private Transform _transform;
    [SerializeField] private Transform _baseCamT;
    [SerializeField] private Camera _baseCam;
    [SerializeField] private Camera _cam;
    [SerializeField] private float _zoomTarget;

    private Transform m_targetT;
    private float lt;
    private float lf;
    private float ld;
    private bool isLerp;
    private bool isLook;
    private bool isLerpBack;
    private Vector3 pos;
    private float size;
    private Vector3 rot;
    public void Active(Transform person)
    {
        isLerpBack = false;
        isLook = false;
        m_obj.SetActive(true);
        m_targetT = person;

        lt = 0;
        ld = 1;
        isLerp = true;
        _transform.position = _baseCamT.position;
        _cam.orthographicSize = _cam.orthographicSize;
        // Freezing time pauses scaled timers elsewhere, such as the guards' turn timers and
        // WaitForSeconds waits, until the zoom completes.
        Time.timeScale = 0;
    }

    void Update()
    {
        if (isLerp)
        {
            // Unscaled time is needed because timeScale is 0 here. With ld at 1, the ratio lt / ld
            // is simply the seconds elapsed.
            lt += Time.unscaledDeltaTime;
            lf = MathHelper.GetEaseFlow(lt / ld, NemoEaseMode.CubicInOut);
            if (lf >= 1)
            {
                setLerp(lf);
                Time.timeScale = 1;
                isLerp = false;
                isLook = true;
                m_animator.SetTrigger("Shot");
            }
            else
            {
                setLerp(lf);
            }
        }

        if(isLerpBack)
        {
            lt += Time.unscaledDeltaTime;
            lf = MathHelper.GetEaseFlow(lt / ld, NemoEaseMode.CubicInOut);
            if (lf >= 1)
            {
                Deactive();
                return;
            }
            _transform.position = Vector3.Lerp(pos, _baseCamT.position, lf);
            _transform.localEulerAngles = Vector3.Lerp(rot, new Vector3(0,0,0), lf);
            _cam.orthographicSize = Mathf.Lerp(size, _baseCam.orthographicSize, lf);
        }
    }

    public void LerpBack()
    {
        lt = 0;
        ld = 1;
        isLerpBack = true;
        // The return starts from wherever the zoom left the camera.
        pos = _transform.position;
        size = _cam.orthographicSize;
        rot = _transform.localEulerAngles;
    }

    public void Deactive()
    {
        Time.timeScale = 1;
        m_obj.SetActive(false);
    }

    private void setLerp(float f)
    {
        // The camera stays 10 units back along z from the target's position.
        _transform.position = Vector3.Lerp(_baseCamT.position, m_targetT.position + new Vector3(0,0,-10), f);
        _transform.localEulerAngles = Vector3.Lerp(_baseCamT.localEulerAngles, new Vector3(0, 0, 30), f);
        _cam.orthographicSize = Mathf.Lerp(_baseCam.orthographicSize, _zoomTarget, f);
    }
}
