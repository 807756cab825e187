/*
 * Switches three shared material assets between a cell shader with a black outline and a default
 * shader. The outline width is 0.3 on the main and halloween materials and 0.1 on the arms
 * material. Because the materials themselves are changed, every renderer that uses them changes
 * together.
 */
using UnityEngine;

namespace Setting.ScriptableObject
{
    [CreateAssetMenu(
        menuName = "Settings",
        fileName = "Graphics")]
    public class GraphicsSetting : UnityEngine.ScriptableObject
    {
        [SerializeField]
        private Material _mainMaterial;
        
        [SerializeField]
        private Material _armsMaterial;
        
        [SerializeField]
        private Material _halloweenMaterial;

        [SerializeField]
        private Shader _default;
        
        [SerializeField]
        private Shader _cell;

        public void SetGraphics(bool cellShader)
        {
            if (cellShader)
            {
                _mainMaterial.shader = _cell;
                _mainMaterial.SetColor("_OutlineColor", Color.black);
                _mainMaterial.SetFloat("_Outline", 0.3f);
                
                _halloweenMaterial.shader = _cell;
                _halloweenMaterial.SetColor("_OutlineColor", Color.black);
                _halloweenMaterial.SetFloat("_Outline", 0.3f);
                
                _armsMaterial.shader = _cell;
                _armsMaterial.SetColor("_OutlineColor", Color.black);
                _armsMaterial.SetFloat("_Outline", 0.1f);
            }
            else
            {
                // Only the shader is switched back. The outline colour and width set earlier
                // remain on the materials.
                _mainMaterial.shader = _default;
                _halloweenMaterial.shader = _default;
                _armsMaterial.shader = _default;
            }
        }
    }
}
