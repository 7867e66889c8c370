/*
 * A singleton handle on the loading page. Active and Deactive show or hide m_obj, while
 * SetProgressValue and SetProgressText write straight to the slider and the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvoTra
{
    /// <summary>
    /// The loading page shown while the start connects: a progress slider and a text.
    /// </summary>
    public class LoadingScreen : MonoBehaviour
    {
        private static LoadingScreen _refrence;
        public static LoadingScreen Instance
        {
            get { return _refrence; }
        }

        [SerializeField] private GameObject m_obj;
        [SerializeField] private Slider m_progress;
        [SerializeField] private Text m_text;

        private void Awake()
        {
            _refrence = this;
        }

        public void SetProgressValue(float value)
        {
            // The value goes to the Slider unchanged, and the Slider clamps it to its own min and
            // max, so the range is whatever the slider is set to.
            m_progress.value = value;
        }

        public void SetProgressText(string text)
        {
            m_text.text = text;
        }

        public void Active()
        {
            m_obj.SetActive(true);
        }

        public void Deactive()
        {
            m_obj.SetActive(false);
        }
    }
}
