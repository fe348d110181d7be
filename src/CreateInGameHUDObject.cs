/*
 * Spawns the prefab under the tagged HUD container and places it over this object's world
 * position; its root must be a RectTransform or the cast throws.
 */
using UnityEngine;

public class CreateInGameHUDObject : MonoBehaviour
{
    public Transform objectPrefab;

	void Start()
    {
        Transform hudObject = Instantiate<Transform>(objectPrefab);
        hudObject.SetParent(GameObject.FindGameObjectWithTag("InGameHUDContainer").transform);

        UITools.WorldToScreenSpace((RectTransform) hudObject, this.transform.position);
    }
}
