/*
 * Every 0.1 s after Start, shifts the LineRenderer material's _MainTex x offset by -0.1 ×
 * VerticalSpeed, scrolling the texture along the line.
 */
using UnityEngine;

public class ShaderMove : MonoBehaviour {

    public float VerticalSpeed;
    public float HorizontalSpeed;
    LineRenderer line;
	void Start () 
    {
        line = this.gameObject.GetComponent<LineRenderer>();
        InvokeRepeating("UpdateShaderMove", 0, 0.1f);
    }
	
    void UpdateShaderMove()
    {
        line.material.SetTextureOffset("_MainTex", line.material.GetTextureOffset("_MainTex") + new Vector2(-0.1f * VerticalSpeed, 0));
    }
}
