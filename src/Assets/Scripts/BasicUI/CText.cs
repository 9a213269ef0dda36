using UnityEngine.UI;

/// <summary>
/// 自定义文字组件（MapClassPanel 的需求星数文字），按 Text 使用
/// </summary>
public class CText : Text
{
}
