using UnityEngine;

public class ControlSchemeTab : MonoBehaviour
{
    public GameObject[] tabs;
    public GameObject[] contents;

    // Start is called before the first frame update
    void Start()
    {
        OpenPanel(0);
    }

    /// <summary>
    /// index must be valid in both arrays, and each tab pairs with the content at the same index.
    /// Child 0 of a tab is shown only for the open tab.
    /// </summary>
    public void OpenPanel(int index)
    {
        foreach (GameObject g in contents)
        {
            g.SetActive(false);
        }
        contents[index].SetActive(true);
        foreach (GameObject g in tabs)
        {
            g.transform.GetChild(0).gameObject.SetActive(false);
        }
        tabs[index].transform.GetChild(0).gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
