/*
 * Data asset for one selectable language: its id, flag sprite, spreadsheet index, fonts, and
 * whether IME composition is on.
 */
using TMPro;
using UnityEngine;

[CreateAssetMenu(menuName = "Game/Language")]
public class Language : ScriptableObject
{
    public int id;
    public Sprite flag;
    public int spreadSheetIndex;

    public TMP_FontAsset textMeshProFont;
    public Font textMeshFont;
    public bool useIMEComposition;
}
