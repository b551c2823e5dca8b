/*
 * At start, switches this renderer's material to a shader looked up by name. Reading
 * renderer.material gives the object its own material instance.
 */
using UnityEngine;

public class EditorItemShaderFinder : MonoBehaviour 
{
	void Start ()
    {
        Shader shader = Shader.Find("Custom/Mobile/AlphaMap");

        renderer.material.shader = shader;
	}
}
