using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// NextCamera activates the next object in the array, wrapping to index 0 after the last,
/// deactivates all the others and shows the new object's name.
/// </summary>
public class CameraSwitch : MonoBehaviour
{
	public GameObject[] objects;
	public Text text;

	int m_CurrentActiveObject;

	void OnEnable()
	{
		text.text = objects[m_CurrentActiveObject].name;
	}

	public void NextCamera()
	{
		int nextactiveobject = m_CurrentActiveObject + 1 >= objects.Length ? 0 : m_CurrentActiveObject + 1;

		for (int i = 0; i < objects.Length; i++)
		{
			objects[i].SetActive(i == nextactiveobject);
		}

		m_CurrentActiveObject = nextactiveobject;
		text.text = objects[m_CurrentActiveObject].name;
	}
}
