/*
 * Shows frame timing, in edit mode as well. Frames are counted, and once more than updateInterval
 * real seconds pass, the average ms per frame and FPS go into a hidden, unsaved GUIText. That
 * GUIText is created when first needed and destroyed when the component is disabled.
 */
using System;
using RuntimeServices = Boo.Lang.Runtime.RuntimeServices;
using UnityEngine;

[Serializable]
[ExecuteInEditMode()]
public class ShowFps : MonoBehaviour
{
    GUIText gui;
    float updateInterval = 1f;
    double lastInterval;
    int frames;

    public void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    public void OnDisable()
    {
        if (gui)
            DestroyImmediate(gui.gameObject);
    }

    public void Update()
    {
        frames++;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval)
        {
            GameObject display;
            if (!gui)
            {
                display = new GameObject("FPS Display", new Type[]{typeof(GUIText)});
                display.hideFlags = HideFlags.HideAndDontSave;
                display.transform.position = new Vector3(0f, 0, 0);
                gui = display.guiText;
                gui.pixelOffset = new Vector2(5f, 400f);
            }
            // For example, 90 frames over 1.5 s gives 60 FPS and 16.7 ms.
            float fps = (float)(frames / (timeNow - lastInterval));
            float ms = 1000f / Mathf.Max(fps, 0.00001f);
            gui.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(ms.ToString("f1"), "ms "), fps.ToString("f2")), "FPS");
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
