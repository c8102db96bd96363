/*
 * Fakes depth under a sprite group by building stacked copies of its child sprites at start. Each
 * stack is shaded darker, drawn behind the original and spun at the same speed. CreateLayers picks
 * the shades, offsets and sorting orders, and CreateChild builds one stack as a sibling of this
 * object.
 */
using UnityEngine;

public class SpriteEffect3D : MonoBehaviour {

    public float depthDim = 0.1f;
    public bool useGreenInline = true;

    private void CreateLayers()
    {
        Transform _transform = GetComponent<Transform>();
        int childCount = _transform.childCount;

        RotationMovement rotation = GetComponent<RotationMovement>();
        // Needs a RotationMovement on this object; a parent movement's speed overrides its own, so
        // every stack spins alike.
        if (rotation.parentMovement != null)
        {
            rotation.speed = rotation.parentMovement.speed;
        }

        float[] values = new float[] { 0.9f, 0.6f, 0.5f, 0.4f, 0.3f };
        for (var i = 0; i < 5; i++)
        {
            // Layer i gets grey 0.9 down to 0.3, sorting order -1 down to -5 and y offset i; for
            // example, layer 2 is grey 0.5 at order -3, raised by 2.
            CreateChild(-1 - i, new Color(values[i], values[i], values[i], 1), i * 1);
        }

        if (useGreenInline)
        {
            // Drawn below every grey layer at order -6 and shifted down by one.
            CreateChild(-6, Color.black, -1);
        }
    }

    private void CreateChild(int sortingOrder, Color color, float yOffset)
    {
        Transform _transform = GetComponent<Transform>();
        int childCount = _transform.childCount;

        RotationMovement rotation = GetComponent<RotationMovement>();
        GameObject root = new GameObject();
        // Sharing this object's parent, with its own spinner at the same speed, keeps the stack
        // turning in step without being this object's child.
        root.transform.parent = this.transform.parent;
        root.transform.position = new Vector3(_transform.position.x, _transform.position.y + yOffset, _transform.position.z);
        root.transform.rotation = this.transform.rotation;

        RotationMovement spinner = root.AddComponent<RotationMovement>();
        spinner.speed = rotation.speed;

        for (var i = 0; i < childCount; i++)
        {
            // clone from the lowest depth up
            Transform trans = _transform.GetChild(i);
            SpriteRenderer spriteRenderer = trans.GetComponent<SpriteRenderer>();
            // Children without a SpriteRenderer are skipped, and each kept original moves to the
            // "Arena" layer like its copy.
            if (spriteRenderer == null) continue;
            spriteRenderer.sortingLayerName = "Arena";

            GameObject obj = new GameObject();
            obj.transform.position = new Vector3(trans.position.x, trans.position.y + yOffset, trans.position.z);
            obj.transform.rotation = root.transform.rotation;
            SpriteRenderer spriteRendererClone = obj.AddComponent<SpriteRenderer>();
            spriteRendererClone.sprite = spriteRenderer.sprite;
            spriteRendererClone.color = color;
            spriteRendererClone.sortingLayerName = "Arena";
            spriteRendererClone.sortingOrder = sortingOrder;
            obj.transform.parent = root.transform;
        }
    }

    private void Start()
    {
        CreateLayers();
        
    }
}
