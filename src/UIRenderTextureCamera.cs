/*
 * Makes the attached camera render into a texture sized to the camera's pixel dimensions at Awake,
 * shows that texture in a RawImage and releases it when destroyed. With ExecuteInEditMode this
 * also runs in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class UIRenderTextureCamera : MonoBehaviour
{

    private RenderTexture _rt;
    public RawImage rawImageTarget;

    void Awake()
    {
        CreateRenderTexture();

        if (rawImageTarget != null)
        {
            rawImageTarget.texture = _rt;
        }
    }

    void CreateRenderTexture()
    {
        Camera cam = GetComponent<Camera>();
        // The size is read once, so later changes to the camera's pixel size are not followed.
        _rt = new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24);
        _rt.autoGenerateMips = false;
        _rt.useMipMap = false;
        _rt.filterMode = FilterMode.Point;
        _rt.wrapMode = TextureWrapMode.Clamp;
        cam.targetTexture = _rt;
    }

    void OnDestroy()
    {
        if (_rt != null)
        {
            _rt.Release();
        }
    }
}
