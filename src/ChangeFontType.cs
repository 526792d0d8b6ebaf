/*
 * Provides UI helpers that walk every NGUI UILabel under this object to swap their bitmap font or
 * log their names and texts. Each method collects the labels again with GetComponentsInChildren,
 * so it sees the hierarchy as it is at call time and keeps no state between calls. Labels are
 * treated as localized or fixed depending on whether a UILocalize component sits on the same
 * GameObject.
 */
using UnityEngine;


// 폰트 타입 변경 스크립트.
public class ChangeFontType : MonoBehaviour
{

    public void OnRevertFontType(UIFont _uiFont)
    {
        // Passing true also collects labels on inactive objects, so hidden panels get the new font
        // too.
        UILabel[] labels = this.GetComponentsInChildren<UILabel>(true);
        for (int i = 0; i < labels.Length; i++)
        {
            Debug.LogFormat("LabelName '{0}' ChangeSuccess!! ", labels[i].name);

            labels[i].bitmapFont = _uiFont;
        }
    }



    // 레이블 정보 보여주기.
    public void OnShowLabelText()
    {
        UILabel[] labels = this.GetComponentsInChildren<UILabel>(true);
        Debug.LogFormat("**** Label Count : {0} ****", labels.Length);
        for (int i = 0; i < labels.Length; i++)
        {
            Debug.LogFormat("- LabelName : {0}, Text : {1}", labels[i].name, labels[i].text);
        }
    }

    /// <summary>
    /// 고정 Label Text 보기.
    /// </summary>
    public void OnShowStaticLabel()
    {
        UILabel[] labels = this.GetComponentsInChildren<UILabel>(true);

        int labelCount = 0;
        for (int i = 0; i < labels.Length; i++)
        {
            // GetComponent looks only at the label's own GameObject; a UILocalize on a parent does
            // not count, so such a label is listed here as fixed.
            if(labels[i].GetComponent<UILocalize>() == null)
            {
                Debug.LogFormat("- LabelName : {0}, Text : {1}", labels[i].name, labels[i].text);
                labelCount++;
            }
        }

        Debug.LogFormat("*** Static Label Count : {0} ***", labelCount);
    }

    /// <summary>
    /// 다국어 Label Text보기.
    /// </summary>
    public void OnShowLocalizeLabel()
    {
        UILabel[] labels = this.GetComponentsInChildren<UILabel>(true);

        int labelCount = 0;
        for (int i = 0; i < labels.Length; i++)
        {
            if (labels[i].GetComponent<UILocalize>() != null)
            {
                Debug.LogFormat("- LabelName : {0}, Text : {1}", labels[i].name, labels[i].text);
                labelCount++;
            }
        }

        Debug.LogFormat("*** Static Label Count : {0} ***", labelCount);
    }

    public void OnChangeTextByKey(string _FindingText, string _Key)
    {
        Debug.LogFormat("FindingText : {0} , Key : {1}", _FindingText, _Key);
    }
}
