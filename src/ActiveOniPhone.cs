/*
 * Activates its GameObject on screens close to 3:2 or 16:9, and on any screen the linked
 * ActiveOniPad rejects.
 */
using UnityEngine;

public class ActiveOniPhone : MonoBehaviour
{

    public ActiveOniPad ToCompareTo;

    private void OnEnable()
    {
        bool _sts = false ; 
        float _a = (float)Screen.width / (float)Screen.height; 
        if (Mathf.Abs(_a - 1.5f) < 0.1f) // 3:2 
        {
            _sts = true;
        }
        else if (Mathf.Abs(_a - (4f / 3f)) < 0.1f) // 4:3
        {
            _sts = false;
        }
        else if (Mathf.Abs(_a - (16f / 9f)) < 0.1f) // 16:9
        {
            _sts = true;
        }

        // With a pad linked, this object is active whenever that pad is not, which covers
        // unmatched ratios such as 1.65.
        if (ToCompareTo != null && !ToCompareTo.IsResponsible() && !_sts)
        {
            _sts = true;
        }
        gameObject.SetActive(_sts);
    }
}
