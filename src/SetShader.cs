/*
 * Swaps the material's shader for the one named by a child Text's text.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetShader : MonoBehaviour {

    public Material material;

	public void SetShaderByName()
    {
        material.shader = Shader.Find(GetComponentInChildren<Text>().text);
    }
}
