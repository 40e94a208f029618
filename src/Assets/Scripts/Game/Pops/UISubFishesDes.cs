/*
 * Fills a fish description popup with one prefab item per id in _fishId, laid out in a grid under
 * ScrollList; the cancel button closes it through OnBackEvent.
 */
using UnityEngine;  

public class UISubFishesDes : UIPopView
{
    /// <summary>
    /// Array order is display order; the 36 ids fill five rows of eight, with the last row holding
    /// four.
    /// </summary>
    private int[] _fishId = new int[]{62, 61, 63, 72, 24, 23, 22, 21, 73, 18, 17, 67, 64, 16, 15, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3,
                                 2, 1, 49, 50, 51, 1000, 1001, 1002, 1004};
    private Transform m_list;  
    public Transform m_fishItemPrefab;

    void Awake()
    {
        Utils.OnClick(transform.FindChild("Cancel"), OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_list = transform.FindChild("ScrollList");
    }

    void Start()
    {
        for (int i = 0; i < _fishId.Length; i++)  
        {  
            Transform go = (Transform)GameObject.Instantiate(m_fishItemPrefab, Vector3.zero, Quaternion.identity);  
            go.parent = m_list;  
            go.localScale = Vector3.one;  
            // Eight columns 118 apart start at x=-400, and rows 118 apart go down from y=140; for
            // example i=9 falls in column 1, row 1, giving (-282, 22).
            go.localPosition = new Vector3(-400 + i % 8 * 118, 140 - 118 * Mathf.FloorToInt(i / 8.0f));  
            go.name = _fishId[i].ToString();  
            go.GetComponent<UIFishItem>().UpdateItem(_fishId[i]);  
        }  
    }
}  
