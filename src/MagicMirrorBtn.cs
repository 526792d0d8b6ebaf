/*
 * Forwards a button call to the assigned Story_Event's openMagicMirrorBox.
 */
using UnityEngine;
using System.Xml.Serialization;

public class MagicMirrorBtn : MonoBehaviour
{
    public Story_Event mStoryEvent;

    public void openMagicMirrorBtn()
    {
        mStoryEvent.openMagicMirrorBox();
    }
}
