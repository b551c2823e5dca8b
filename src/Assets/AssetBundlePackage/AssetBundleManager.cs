/*
 * Applies a layout stored in an asset bundle to an NGUI widget hierarchy. SetUILayout loads a text
 * asset named after the root transform and parses its JSON into a flat string map whose keys join
 * a widget name with an eProperty name, such as IconPosX. It walks the hierarchy to collect
 * textures, sprites, labels and transforms by name, then sets each widget's resource, parent and
 * properties through SetTuxture, SetSprite and SetLabel. The typed Assignment overloads remove
 * every key they read, so the keys left at the end name resources that get a new GameObject under
 * their parent.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;


/// <summary>
/// Holds no fields; the only shared data is the key map passed between the static methods during
/// one SetUILayout call.
/// </summary>
public class AssetBundleManager
{
    //リソースプロパティのキー一覧
    private enum eProperty
    {
        /// <summary>
        /// Member names become key suffixes through ToString, so renaming one changes which JSON
        /// keys it matches; Res is also matched as the last three characters of a key in
        /// SetUILayout.
        /// </summary>
        Res,
        ResName,
        PosX,
        PosY,
        Width,
        Height,
        Depth,
        Type,
        ColorR,
        ColorG,
        ColorB,
        ColorA,
        Pivot,
        Parent,
    }


    /// <summary>
    /// アトラスレイアウト情報の子を取得
    /// </summary>
    /// <param name="_lt"></param>
    /// <param name="_ls"></param>
    /// <param name="_root"></param>
    private static void fcGetNGUIComponentInChildByGetRes(List<UITexture> _lt, List<UISprite> _ls, List<UILabel> _ll,
                                                                                   Transform _root)
    {
        // A null root adds nothing. Otherwise each node can add one entry to each list before its
        // children are visited in sibling order, so the lists follow depth-first pre-order from
        // the root.
        if (_root == null) return;

        var uiTex = _root.GetComponent<UITexture>();
        if (uiTex != null){ _lt.Add(uiTex); }

        var uiSpr = _root.GetComponent<UISprite>();
        if (uiSpr != null) { _ls.Add(uiSpr); }

        var uiLab = _root.GetComponent<UILabel>();
        if (uiLab != null) { _ll.Add(uiLab); }

        for (int i = 0; i < _root.childCount; i++)
        {
            fcGetNGUIComponentInChildByGetRes(_lt, _ls, _ll, _root.GetChild(i));
        }
    }
    private static void fcGetNGUIComponentInChildByGetRes(List<UITexture> _lt, List<UISprite> _ls, List<UILabel> _ll, Dictionary<string, Transform> _dic,
                                                                                   Transform _root)
    {
        if (_root == null) return;

        // Only the first transform with a given name is kept. The root is visited first, so when
        // names repeat, the one reached first in pre-order becomes the reparenting target.
        if (!_dic.ContainsKey(_root.name)) _dic.Add(_root.name, _root);

        var uiTex = _root.GetComponent<UITexture>();
        if (uiTex != null) { _lt.Add(uiTex); }

        var uiSpr = _root.GetComponent<UISprite>();
        if (uiSpr != null) { _ls.Add(uiSpr); }

        var uiLab = _root.GetComponent<UILabel>();
        if (uiLab != null) { _ll.Add(uiLab); }

        for (int i = 0; i < _root.childCount; i++)
        {
            fcGetNGUIComponentInChildByGetRes(_lt, _ls, _ll, _dic, _root.GetChild(i));
        }
    }

    /// <summary>
    /// アトラスレイアウト情報を反映
    /// </summary>
    /// <param name="_res"></param>
    /// <param name="_root"></param>
    public static void SetUILayout(AssetBundle _res, Transform _root)
    {
        // The layout asset must have the same name as the root; without it the hierarchy is left
        // unchanged.
        var dicAssetName = _res.Load(_root.name, typeof(TextAsset)) as TextAsset;
        if (null == dicAssetName) { return; }
        // All values are strings here and are parsed later by the Assignment overloads.
        var dicData = JsonMapper.ToObject<Dictionary<string, string>>(dicAssetName.text);

        Dictionary<string, Transform> dicRootAll = new Dictionary<string, Transform>();
        List<UITexture> _listTex = new List<UITexture>();
        List<UISprite> _listSpr = new List<UISprite>();
        List<UILabel> _listLab = new List<UILabel>();
        fcGetNGUIComponentInChildByGetRes(_listTex, _listSpr, _listLab, dicRootAll, _root);

        int i = 0;
        for (i = 0; i < _listTex.Count; i++)
        {
            if (null == _listTex[i]) continue;
            // A texture with no Res entry has its texture cleared. If two textures share the name
            // Icon, the first one consumes IconRes, so the second finds it missing and is cleared.
            if (!dicData.ContainsKey(_listTex[i].name + eProperty.Res.ToString()))
            {
                _listTex[i].mainTexture = null;
                continue;
            }

            _listTex[i].mainTexture = _res.Load(dicData[_listTex[i].name + eProperty.Res.ToString()], typeof(Texture)) as Texture;
            // Removing the Res key marks this name as handled, so the leftover scan below will not
            // build another object for it.
            dicData.Remove(_listTex[i].name + eProperty.Res.ToString());
            // Reparenting must come before SetTuxture, because SetTuxture consumes the Parent key.
            // A Parent value naming a transform outside the hierarchy is ignored.
            if (dicData.ContainsKey(_listTex[i].name + eProperty.Parent.ToString()) &&
                dicRootAll.ContainsKey(dicData[_listTex[i].name + eProperty.Parent.ToString()]))
            {
                _listTex[i].transform.parent = dicRootAll[dicData[_listTex[i].name + eProperty.Parent.ToString()]];
            }
            SetTuxture(_listTex[i], dicData);
        }

        for (i = 0; i < _listSpr.Count; i++)
        {
            if (null == _listSpr[i]) continue;
            if (!dicData.ContainsKey(_listSpr[i].name + eProperty.Res.ToString()))
            {
                _listSpr[i].atlas = null;
                continue;
            }
            // For sprites the Res value names a prefab carrying a UIAtlas, not a texture; if the
            // prefab does not load, the atlas is cleared.
            GameObject goAtlasPrefab = _res.Load(dicData[_listSpr[i].name + eProperty.Res.ToString()], typeof(GameObject)) as GameObject;
            if (null == goAtlasPrefab)
            {
                _listSpr[i].atlas = null;
                continue;
            }
            UIAtlas uiAtlas = goAtlasPrefab.GetComponent<UIAtlas>();
            _listSpr[i].atlas = uiAtlas;
            dicData.Remove(_listSpr[i].name + eProperty.Res.ToString());
            if (dicData.ContainsKey(_listSpr[i].name + eProperty.Parent.ToString()) &&
                dicRootAll.ContainsKey(dicData[_listSpr[i].name + eProperty.Parent.ToString()]))
            {
                _listSpr[i].transform.parent = dicRootAll[dicData[_listSpr[i].name + eProperty.Parent.ToString()]];
            }
            SetSprite(_listSpr[i], dicData);
        }

        for (i = 0; i < _listLab.Count; i++)
        {
            // SetLabel returns early for a null label, so no null check is needed here.
            SetLabel(_listLab[i], dicData);
        }

        // Every key used above has been removed, so an empty map means there is nothing left to
        // create.
        if (dicData.Count == 0) return;
        List<string> lstName = new List<string>();
        foreach (var valueDic in dicData)
        {
            // Each remaining key needs at least three characters for this Substring. Example:
            // IconRes ends in Res and yields the name Icon, while IconResName ends in ame and is
            // skipped, so each leftover widget is listed once.
            string lastWord = valueDic.Key.Substring(valueDic.Key.Length - 3, 3);
            if (lastWord.Equals(eProperty.Res.ToString()))
            {
                lstName.Add(valueDic.Key.Substring(0, valueDic.Key.Length - 3));
            }
        }

        for (i = 0; i < lstName.Count; i++)
        {
            // A leftover entry creates nothing unless its Parent value names a collected
            // transform.
            if (!dicData.ContainsKey(lstName[i] + eProperty.Parent.ToString())) continue;
            if (!dicRootAll.ContainsKey(dicData[lstName[i] + eProperty.Parent.ToString()])) continue;
            GameObject resObj = new GameObject();
            resObj.transform.parent = dicRootAll[dicData[lstName[i] + eProperty.Parent.ToString()]];
            // Scale one and zero rotation place the new object neutrally under its parent.
            resObj.transform.localScale = Vector3.one;
            resObj.transform.localEulerAngles = Vector3.zero;
            resObj.name = lstName[i];
            // A ResName entry, which holds the sprite name, makes the new widget a sprite; without
            // one a texture is built.
            if (dicData.ContainsKey(lstName[i] + eProperty.ResName.ToString()))
            {
                UISprite uiS = resObj.AddComponent<UISprite>();
                // uiS.name equals lstName[i] here because the object was just given that name.
                if (!dicData.ContainsKey(uiS.name + eProperty.Res.ToString())) continue;
                GameObject goRes = _res.Load(dicData[uiS.name + eProperty.Res.ToString()], typeof(GameObject)) as GameObject;
                if (goRes == null) continue;
                UIAtlas atlas = goRes.GetComponent<UIAtlas>();
                if (atlas == null) continue;
                uiS.atlas = atlas;
                SetSprite(uiS, dicData);
            }
            else
            {
                UITexture uiT = resObj.AddComponent<UITexture>();
                if (!dicData.ContainsKey(uiT.name + eProperty.Res.ToString())) continue;
                uiT.mainTexture = _res.Load(dicData[uiT.name + eProperty.Res.ToString()], typeof(Texture)) as Texture;
                dicData.Remove(uiT.name + eProperty.Res.ToString());
                SetTuxture(uiT, dicData);
            }
        }
    }

    /// <summary>
    /// テクスチャにレイアウト情報を反映
    /// </summary>
    /// <param name="_uit"></param>
    /// <param name="_dicProperty"></param>
    private static void SetTuxture(UITexture _uit, Dictionary<string, string> _dicProperty)
    {
        string change = string.Empty;

        // Position and color are value copies. They are edited field by field and written back at
        // the end, so only fields whose keys are present change.
        Vector3 _pos = _uit.transform.localPosition;
        Color _col = _uit.color;

        // Each Assignment returns the current value when its key is absent, so missing entries
        // leave the widget as it was.
        _uit.pivot = Assignment(_uit.pivot, _dicProperty, _uit.name + eProperty.Pivot.ToString());
        _uit.width = Assignment(_uit.width, _dicProperty, _uit.name + eProperty.Width.ToString());
        _uit.height = Assignment(_uit.height, _dicProperty, _uit.name + eProperty.Height.ToString());
        _uit.depth = Assignment(_uit.depth, _dicProperty, _uit.name + eProperty.Depth.ToString());

        _pos.x = Assignment(_pos.x, _dicProperty, _uit.name + eProperty.PosX.ToString());
        _pos.y = Assignment(_pos.y, _dicProperty, _uit.name + eProperty.PosY.ToString());

        _col.a = Assignment(_col.a, _dicProperty, _uit.name + eProperty.ColorA.ToString());
        _col.b = Assignment(_col.b, _dicProperty, _uit.name + eProperty.ColorB.ToString());
        _col.g = Assignment(_col.g, _dicProperty, _uit.name + eProperty.ColorG.ToString());
        _col.r = Assignment(_col.r, _dicProperty, _uit.name + eProperty.ColorR.ToString());

        // The result is discarded; this call only removes the Parent key that SetUILayout already
        // used for reparenting.
        Assignment(change, _dicProperty, _uit.name + eProperty.Parent.ToString());

        _uit.transform.localPosition = _pos;
        _uit.color = _col;
    }

    /// <summary>
    /// スプライトにレイアウト情報を反映
    /// </summary>
    /// <param name="_uis"></param>
    /// <param name="_dicProperty"></param>
    private static void SetSprite(UISprite _uis, Dictionary<string, string> _dicProperty)
    {
        string change = string.Empty;

        Vector3 _pos = _uis.transform.localPosition;
        Color _col = _uis.color;

        // ResName selects the sprite inside the atlas that the caller assigned just before this
        // call.
        _uis.spriteName = Assignment(_uis.spriteName, _dicProperty, _uis.name + eProperty.ResName.ToString());
        // Type and pivot strings outside the known names fall back to Simple and Center.
        _uis.type = Assignment(_uis.type, _dicProperty, _uis.name + eProperty.Type.ToString());
        _uis.pivot = Assignment(_uis.pivot, _dicProperty, _uis.name + eProperty.Pivot.ToString());
        _uis.width = Assignment(_uis.width, _dicProperty, _uis.name + eProperty.Width.ToString());
        _uis.height = Assignment(_uis.height, _dicProperty, _uis.name + eProperty.Height.ToString());
        _uis.depth = Assignment(_uis.depth, _dicProperty, _uis.name + eProperty.Depth.ToString());

        _pos.x = Assignment(_pos.x, _dicProperty, _uis.name + eProperty.PosX.ToString());
        _pos.y = Assignment(_pos.y, _dicProperty, _uis.name + eProperty.PosY.ToString());

        _col.a = Assignment(_col.a, _dicProperty, _uis.name + eProperty.ColorA.ToString());
        _col.b = Assignment(_col.b, _dicProperty, _uis.name + eProperty.ColorB.ToString());
        _col.g = Assignment(_col.g, _dicProperty, _uis.name + eProperty.ColorG.ToString());
        _col.r = Assignment(_col.r, _dicProperty, _uis.name + eProperty.ColorR.ToString());

        Assignment(change, _dicProperty, _uis.name + eProperty.Parent.ToString());

        _uis.transform.localPosition = _pos;
        _uis.color = _col;
    }

    /// <summary>
    /// ラベルにレイアウト情報を反映
    /// </summary>
    /// <param name="_uil"></param>
    /// <param name="_dicProperty"></param>
    private static void SetLabel(UILabel _uil, Dictionary<string, string> _dicProperty)
    {
        if (_uil == null) return;
        // A key equal to the bare label name acts as a marker. Without it the label is left
        // untouched, even when property keys for it exist.
        if (_dicProperty.ContainsKey(_uil.name))
        {
            Vector3 _pos = _uil.transform.localPosition;
            Color _col = _uil.color;

            // Labels take only position and color, with no resource, size or depth.
            _pos.x = Assignment(_pos.x, _dicProperty, _uil.name + eProperty.PosX.ToString());
            _pos.y = Assignment(_pos.y, _dicProperty, _uil.name + eProperty.PosY.ToString());

            _col.a = Assignment(_col.a, _dicProperty, _uil.name + eProperty.ColorA.ToString());
            _col.b = Assignment(_col.b, _dicProperty, _uil.name + eProperty.ColorB.ToString());
            _col.g = Assignment(_col.g, _dicProperty, _uil.name + eProperty.ColorG.ToString());
            _col.r = Assignment(_col.r, _dicProperty, _uil.name + eProperty.ColorR.ToString());

            _uil.transform.localPosition = _pos;
            _uil.color = _col;

            // Removes the marker and the six property keys. Remove on an absent key does nothing,
            // so keys already taken by Assignment cause no error.
            _dicProperty.Remove(_uil.name);
            {
                _dicProperty.Remove(_uil.name + eProperty.PosX.ToString());
                _dicProperty.Remove(_uil.name + eProperty.PosY.ToString());
                _dicProperty.Remove(_uil.name + eProperty.ColorR.ToString());
                _dicProperty.Remove(_uil.name + eProperty.ColorG.ToString());
                _dicProperty.Remove(_uil.name + eProperty.ColorB.ToString());
                _dicProperty.Remove(_uil.name + eProperty.ColorA.ToString());
            }
        }
    }

    /// <summary>
    /// 文字列の代入を行う
    /// </summary>
    /// <param name="_value">キーが見つからなかった場合、そのまま返される</param>
    /// <param name="_dic"></param>
    /// <param name="_key">Nullだと返らなかったりと挙動が不安定になる</param>
    /// <returns></returns>
    private static String Assignment(String _value, Dictionary<String, String> _dic, String _key)
    {
        string change;
        // Reading a key also removes it, which is how SetUILayout later tells handled entries from
        // leftovers.
        if (_dic.TryGetValue(_key, out change))
        {
            _dic.Remove(_key);
            return change;
        }

        return _value;
    }

    /// <summary>
    /// float型の代入
    /// </summary>
    /// <param name="_value"></param>
    /// <param name="_dic"></param>
    /// <param name="_key"></param>
    /// <returns></returns>
    private static float Assignment(float _value, Dictionary<string, string> _dic, string _key)
    {
        string change;
        if (_dic.TryGetValue(_key, out change))
        {
            _dic.Remove(_key);
            // InvariantCulture makes a value like 12.5 parse the same under any system locale; a
            // malformed string throws FormatException.
            return float.Parse(change, System.Globalization.CultureInfo.InvariantCulture);
        }

        return _value;
    }

    /// <summary>
    /// int型の代入
    /// </summary>
    /// <param name="_value"></param>
    /// <param name="_dic"></param>
    /// <param name="_key"></param>
    /// <returns></returns>
    private static int Assignment(int _value, Dictionary<string, string> _dic, string _key)
    {
        string change;
        if (_dic.TryGetValue(_key, out change))
        {
            _dic.Remove(_key);
            // This parse uses the current culture, and a value such as 12.5 throws
            // FormatException.
            return int.Parse(change);
        }

        return _value;
    }

    /// <summary>
    /// スプライトタイプの代入を行う
    /// </summary>
    /// <param name="_value">キーが見つからなかった場合、そのまま返される</param>
    /// <param name="_dic"></param>
    /// <param name="_key">Nullだと返らなかったりと挙動が不安定になる</param>
    /// <returns></returns>
    private static UIBasicSprite.Type Assignment(UIBasicSprite.Type _value, Dictionary<string, string> _dic, string _key)
    {
        string change;
        if (_dic.TryGetValue(_key, out change))
        {
            _dic.Remove(_key);
            // Matching is exact and case-sensitive, and the key is removed even when the text
            // matches no case.
            switch (change)
            {
                case "Simple": return UIBasicSprite.Type.Simple;
                case "Sliced": return UIBasicSprite.Type.Sliced;
                case "Tiled": return UIBasicSprite.Type.Tiled;
                case "Filled": return UIBasicSprite.Type.Filled;
                case "Advanced": return UIBasicSprite.Type.Advanced;
            }
            return UIBasicSprite.Type.Simple;
        }

        return _value;
    }

    /// <summary>
    /// ピボットの代入を行う
    /// </summary>
    /// <param name="_value">キーが見つからなかった場合、そのまま返される</param>
    /// <param name="_dic"></param>
    /// <param name="_key">Nullだと返らなかったりと挙動が不安定になる</param>
    /// <returns></returns>
    private static UIWidget.Pivot Assignment(UIWidget.Pivot _value, Dictionary<string, string> _dic, string _key)
    {
        string change;
        if (_dic.TryGetValue(_key, out change))
        {
            _dic.Remove(_key);
            // Unknown or differently cased text, such as topleft, yields Center.
            switch (change)
            {
                case "TopLeft": return UIWidget.Pivot.TopLeft;
                case "TopRight": return UIWidget.Pivot.TopRight;
                case "Top": return UIWidget.Pivot.Top;
                case "BottomLeft": return UIWidget.Pivot.BottomLeft;
                case "BottomRight": return UIWidget.Pivot.BottomRight;
                case "Bottom": return UIWidget.Pivot.Bottom;
                case "Left": return UIWidget.Pivot.Left;
                case "Right": return UIWidget.Pivot.Right;
                case "Center": return UIWidget.Pivot.Center;
            }
            return UIWidget.Pivot.Center;
        }

        return _value;
    }
}
