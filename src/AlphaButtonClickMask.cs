/*
 * Lets a UI Image take pointer hits only on its opaque pixels by acting as a canvas raycast
 * filter. Start checks once that the sprite's texture can be read and logs an error if not, and
 * IsRaycastLocationValid then samples that texture under each pointer position.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaButtonClickMask : MonoBehaviour, ICanvasRaycastFilter
{
    protected Image _image;
    public void Start()
    {
        _image = GetComponent<Image>();
        var texture = _image.sprite.texture;
        var throwError = false;
        if (texture != null)
            try
            {
                // GetPixels32 method generates an error if the texture is not readable. This seem to be the easiest way to check readability. 
                texture.GetPixels32();
            }
            catch (UnityEngine.UnityException exc)
            {
                Debug.LogError(exc.Message);
                throwError = true;
            }
        else
            throwError = true;

        if (throwError)
            Debug.LogError("This script need an Image with a readbale Texture2D to work.");
    }
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(_image.rectTransform, sp, eventCamera, out local);

        var pivot = _image.rectTransform.pivot;

        // Turns the pivot-relative local point into a 0 to 1 position across the rect; for example
        // pivot 0.5, local x -50 and width 200 give 0.5 - 0.25 = 0.25.
        var normPos = new Vector2(pivot.x + (local.x / _image.rectTransform.rect.width), pivot.y + (local.y / _image.rectTransform.rect.height));

        var scalePos = new Vector2(_image.sprite.rect.x + normPos.x * _image.sprite.rect.width,
                             _image.sprite.rect.y + normPos.y * _image.sprite.rect.height);

        scalePos.x /= _image.sprite.texture.width;
        scalePos.y /= _image.sprite.texture.height;

        // Pixels with alpha of 0.1 or less count as empty, so this Image is left out of the
        // raycast there.
        return _image.sprite.texture.GetPixelBilinear(scalePos.x, scalePos.y).a > 0.1f;
    }
}
