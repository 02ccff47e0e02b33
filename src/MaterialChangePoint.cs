/*
 * Colours a pickup that changes the ball's colour: setColor takes GameManager's current material,
 * applies it to every listed renderer and keeps its name as targetTag, which PlayerHitController
 * copies onto the ball.
 */
using UnityEngine;

public class MaterialChangePoint : MonoBehaviour
{
    public string targetTag;
    public Material targetMaterial;
    public Renderer[] renderes;
    private void OnTriggerEnter(Collider col)
    {
    }

    public void setColor()
    {
        targetMaterial = GameManager.instance.getCurrentMaterial();
        targetTag = targetMaterial.name;


        for (int i = 0; i < renderes.Length; i++)
        {
            renderes[i].material = targetMaterial;
        }
    }

    public string GetMaterialID()
    {
        return targetMaterial.name;
    }
}
