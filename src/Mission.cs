/*
 * Base mission goal. Subclasses latch isComplete and isFailed with |= in their own frame updates
 * and fill _progressionText, while the HUD reads the text methods. arg1 and arg2 are passed to
 * data to build the goal text. Base and rich text are built once and cached. The HUD string is
 * rebuilt on every call and carries the progress suffix until the mission ends.
 */
using UnityEngine;

public class Mission : MonoBehaviour
{
    public MissionData data;
    public bool isComplete;
    public bool isFailed;
    public bool isRewarded;
    public int arg1;
    public int arg2;

    public bool showBaseGoalOnFail
    {
        get
        {
            return _showBaseGoalOnFail;
        }
    }

    protected string _progressionText = string.Empty;
    protected bool _showBaseGoalOnFail = false;

    private string _baseText = string.Empty;
    private string _richText = string.Empty;

    public string GetBaseString()
    {
        // An empty string marks the cache as unbuilt, so if data returns empty text it is asked
        // again on every call.
        if(_baseText.Length == 0)
        {
            _baseText = data.GetText(arg1, arg2);
        }

        return _baseText;
    }

    public string GetRichString()
    {
        if(_richText.Length == 0)
        {
            _richText = data.GetRichText(arg1, arg2);
        }

        return _richText;
    }

    public string GetHUDString()
    {
        if(isComplete || isFailed)
        {
            return GetBaseString();
        }
        
        // Built fresh on each call rather than taken from the _richText cache.
        return data.GetRichText(arg1, arg2) + _progressionText;
    }
}
