/*
 * A tutorial popup holding a text mesh and the button type it points at; SetContent replaces the
 * shown text.
 */
using UnityEngine;

public class GuideItem : MonoBehaviour
{
    public EasyFontTextMesh content;
    public BtnType SourceBtn = BtnType.None;

    public enum BtnType
    {
        PowerButton,
        SkillButton,
        JumpButton,
        ExitButton,
        None
    }

    public void SetContent(string _content)
    {
        content.Text = _content;
    }
}
