/*
 * Shows the btnItems entry whose index equals the argument and hides the rest; an index equal to
 * the length hides all of them, and a larger index changes nothing.
 */
using UnityEngine;

public class toggleBtnView : MonoBehaviour
{
    public GameObject[] btnItems;


    public void SetActiveBtn(int index)
    {
        if (index <= btnItems.Length)
        {
            for (int i = 0, length = btnItems.Length; i < length; i++)
            {
                if (i == index)
                {
                    btnItems[i].Visible(true);
                }
                else
                {
                    btnItems[i].Visible(false);
                }

            }
        }     
    }
}
