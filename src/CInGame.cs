using UnityEngine;

/// <summary>
/// In-game controller. It opens one pop-up at a time, pauses the board while a pop-up is up, and
/// switches to the menu or map.
/// </summary>
public class CInGame : MonoBehaviour 
{
    // ******************************
    // Public
    // ******************************	
    public GameObject menu;         //корневой объект главного меню
    public GameObject pBoard;       //корневой объект игровой доски
    public GameObject Map;          //корневой объект карты игры
    public GameObject PausePopUpPrefab; //заготовка для всплывающего окна групировки игровых кнопок панели интерфейса
    public GameObject InGameWinPopUpPrefab; //заготовка для всплывающего окна успешного окончания уровня (нет шариков на поле)
    public GameObject InGameFailedPopUpPrefab; //заготовка для всплывающего окна окончания уровня с расстройством (шарики на поле есть, но не попадут в воронку)
    public GameObject NextTemplePopUpPrefab;    //заготовка для всплывающего окна - новый храм открыт зайдите на карту

    public Camera cam;      //активная камера

    // ******************************
    // Private
    // ******************************	
    private GameObject popUp;       //объект потомка по заготовке всплывающего окна
    private bool isPause;       //приостановка игровых ситуаций

    // ******************************
    // Methods
    // ******************************	
	
    float DegToRad(float deg)
    {
        return (Mathf.PI / 180F) * deg;
    }


    // Use this for initialization
    void Start() 
    {
		
    }

	// Update is called once per frame
	void Update () 
    {
        
	}

    public void AndroidBackToMainMenu() //из меню назад в главное меню для менобиля андроид
    {
        GameObject hud = GameObject.FindGameObjectWithTag("MainHud");
        if (hud)
        {
            hud.GetComponent<CMainHud>().Hide();
            menu.SetActive(true);
            menu.GetComponent<CMenu>().Show();
            gameObject.SetActive(false);
            // Popup is destroyed here because Android back can arrive while a pop-up is open.
            // BackToMain is called from a pop-up that destroys itself.
            Destroy(popUp);
        }
    }

    public void BackToMain()    //вернуться в главное меню игры (в ячейку)
    {
        GameObject hud = GameObject.FindGameObjectWithTag("MainHud");
        if (hud)
        {
            hud.GetComponent<CMainHud>().Hide();
            menu.SetActive(true);
            menu.GetComponent<CMenu>().Show();
            gameObject.SetActive(false);
        }
    }

    private void Anim() //анимация игровых кнопок верхней панели ингоровых кнопок - выезд/заезд за экран
    {

    }

    public void ShowWinPopUp(int totem, int score, int diamonds) //всплывающее окно статуса 2 события - показать очки и алмазы за пройденный уровень
    {
        // isPause is the guard against stacking pop-ups. Every path that closes a pop-up must
        // clear it through NextLevel, Resume, Restart or PlayLevel.
        if (isPause == false)
        {
            isPause = true;
            popUp = Instantiate(InGameWinPopUpPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            popUp.GetComponent<CInGameWinPopUp>().Show(cam, totem, score, diamonds);
            pBoard.GetComponent<CBoard>().SetPause(true);
        }
    }

    public void ShowNextTemplePopUp(int totemID) //показать окно с предложением перейти в другой храм
    {
        if (isPause == false)
        {
            isPause = true;
            popUp = Instantiate(NextTemplePopUpPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            popUp.GetComponent<CNextTemplePopUp>().Show(cam, totemID);
            pBoard.GetComponent<CBoard>().SetPause(true);
        }
    }

    public void ShowFailedPopUp()   //показать всплывающее окно с количеством очков за неудачный уровень
    {
        if (isPause == false)
        {
            isPause = true;
            popUp = Instantiate(InGameFailedPopUpPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            popUp.GetComponent<InGameFailedPopUp>().Show(cam);
            pBoard.GetComponent<CBoard>().SetPause(true);
        }
    }

    public void Pause() //показать всплывающее окно группировки кнопок панели управления (группа кнопок на главной панели интерфейса)
    {
        if (isPause == false)
        {
            isPause = true;
            popUp = Instantiate(PausePopUpPrefab, new Vector3(0, 0, 0), Quaternion.identity);
            popUp.GetComponent<CInGamePausePopUp>().Show(cam);
            pBoard.GetComponent<CBoard>().SetPause(true);
        }
    }

    public void ShowMap()   //показать карту
    {
        GameObject pHud = GameObject.FindGameObjectWithTag("MainHud");
        if (pHud)
        {
            pHud.GetComponent<CMainHud>().Hide();
            Map.GetComponent<CMap>().ShowUnlockedTotem();
            gameObject.SetActive(false);

            GameObject pGame = GameObject.FindGameObjectWithTag("Game");
            // Map state number passed to CGame. PlayLevel uses 3 for the in-game state.
            pGame.GetComponent<CGame>().SetState(1);
        }
    }

    public void NextLevel() //загрузка следующего уровня
    {
        isPause = false;
        pBoard.GetComponent<CBoard>().NextLevel();
    }

    public void Resume()    //продолжить
    {
        isPause = false;
        pBoard.GetComponent<CBoard>().SetPause(false);
    }

    public void Restart()   //перезапустить уровень
    {
        isPause = false;
        pBoard.GetComponent<CBoard>().Restart();
    }

    public void PlayLevel(int levelID)  //запуск игры с определенного уровня
    {
        isPause = false;
        pBoard.GetComponent<CBoard>().NewGame(levelID);

        GameObject pGame = GameObject.FindGameObjectWithTag("Game");
        pGame.GetComponent<CGame>().SetState(3);
    }

    public void Hide()  //скрыть экран
    {
        
    }

    public void Show()  //показать экран
    {
        
    }

    /// <summary>
    /// Unity calls this when the app is backgrounded. It opens the pause pop-up unless another
    /// pop-up is already showing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        { 
            Pause();
        }
    }
}
