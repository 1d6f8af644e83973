/*
 * Steps through tutorial slides: each call clicks the current slide's button if it has one, then
 * shows the next slide and hides the current one, or destroys the tutorial after the last slide.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialSlides : MonoBehaviour
{
    public Button[] ActiveButton;
    public GameObject[] Slides;

    public int CurrentSlideIndex;

    

    public void ClickTheActiveButton()
    {
        if(ActiveButton[CurrentSlideIndex] != null)
            ActiveButton[CurrentSlideIndex].onClick.Invoke();
        // With 3 slides, calls at index 0 and 1 advance, and the call at index 2 destroys the
        // object.
        if (CurrentSlideIndex < Slides.Length-1)
        {
            CurrentSlideIndex++;
            Slides[CurrentSlideIndex].SetActive(true);
            Slides[CurrentSlideIndex-1].SetActive(false);    
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
