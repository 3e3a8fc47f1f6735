/*
 * Shows its GameObject only on screens close to 4:3, deactivating it on enable otherwise;
 * ActiveOniPhone also calls IsResponsible.
 */
using UnityEngine;

public class ActiveOniPad : MonoBehaviour
{
    private void OnEnable()
    {
        gameObject.SetActive(IsResponsible());
    }
    public bool IsResponsible()
    {
        bool _sts = false;
        float _a = (float)Screen.width / (float)Screen.height; 
        // The checks run in order and their windows overlap, so 1.42 lands in 3:2 and gives false;
        // 1024x768 (1.333) gives true.
        if (Mathf.Abs(_a - 1.5f) < 0.1f) // 3:2 
        {
            _sts = false;
        }
        else if (Mathf.Abs(_a - (4f / 3f)) < 0.1f) // 4:3
        {
            _sts = true;
        }
        else if (Mathf.Abs(_a - (16f / 9f)) < 0.1f) // 16:9
        {
            _sts = false;
        }
        return _sts;
    }
}
