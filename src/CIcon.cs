/*
 * Draws a level icon: it places the icon at a local position, writes the level number digit by
 * digit into child sprite renderers, then picks a background and shows or hides a lock by state.
 * Init writes two digits and Init2 writes three. Both end by calling SetState, so a caller needs
 * only one of them.
 */
using UnityEngine;


public class CIcon : MonoBehaviour 
{
    // ******************************
    // Public
    // ******************************	
    public Sprite[] pBackgroundsSprite;
    /// <summary>
    /// Digit sprites indexed by value 0 to 9; each element of pNumbers shows one of them.
    /// </summary>
    public Sprite[] pNumbersSprite;
    public GameObject[] pNumbers;
    public GameObject pLock;

    // ******************************
    // Methods
    // ******************************	
	
    void Start() 
    {

    }
    // ******************************	
	
    // Update is called once per frame
    void Update() 
    {

    }
    // ******************************	

    public void SetState(int state) //закрыть / открыть икнку просмотра видео
    {
        // state indexes pBackgroundsSprite directly, so it must be a valid index there.
        gameObject.GetComponent<SpriteRenderer>().sprite = pBackgroundsSprite[state];
        // Only state 1 hides the lock; any other value, 0 or 2 for example, shows it.
        if (state == 1)
        {
            pLock.SetActive(false);
        }
        else
        {
            pLock.SetActive(true);
        }
    }

    public void Init2(Vector3 pos, int levelID, int state)  //генерирование (3 - значный номер) иконки
    {
        gameObject.transform.localPosition = pos;

        int LevelID = levelID;
        int Digit = 0;
        int Divisor = 100;
        int i;

        i = 0;
        // Three places from hundreds down: levelID 7 shows 0,0,7 and 345 shows 3,4,5. pNumbers
        // needs at least three elements.
        while (i < 3)
        {
            Digit = LevelID / Divisor;
            if ((Digit >= 0) && (Digit < 10))
            {
                pNumbers[i].GetComponent<SpriteRenderer>().sprite = pNumbersSprite[Digit];
            }
            LevelID = LevelID - (Digit * Divisor);
            i++;
            Divisor = Divisor / 10;
        }

        

        SetState(state);
    }

    public void Init(Vector3 pos, int levelID, int state)   //генерирование 2-х значного номера иконки
    {
        gameObject.transform.localPosition = pos;

        int LevelID = levelID;
        int Digit = 0;
        int Divisor = 10;
        int i;

        i = 0;
        // Two places: 42 shows 4,2. For 123 the first digit is 12, so that sprite is left as it
        // was, and the remainder 3 is shown second.
        while (i < 2)
        {
            Digit = LevelID / Divisor;
            if ((Digit >= 0) && (Digit < 10))
            {
                pNumbers[i].GetComponent<SpriteRenderer>().sprite = pNumbersSprite[Digit];
            }
            LevelID = LevelID - (Digit * Divisor);
            i++;
            Divisor = Divisor / 10;
        }

        SetState(state);
    }
}
