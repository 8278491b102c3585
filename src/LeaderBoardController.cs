/*
 * Runs the leaderboard screen. Showing it plays an entry animation and then starts a chain of web
 * requests, whose replies all come back through one response handler. The chain asks for credit
 * points, confirms any credit, adds it to the player's points and posts the score when points have
 * changed since the last sync. It then fetches the top entries and fills the scroll list.
 * _isScreenActive gates the handler, so replies that arrive while the screen animates in or out
 * are dropped. A reply saying the user is unknown on the server clears the stored player Id and
 * dismisses to Login, and connection failures show an alert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LeaderBoardController : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Number of entries requested from the server on each leaderboard fetch.
    /// </summary>
    private const int LEADERBOARD_DATA_MAX_LIMIT = 10;
    private const string ERROR_CONNECTING_TO_SERVER = "Error connecting to server.";
    private const string UNABLE_TO_CONNECT_TO_SERVER = "Unable to connect to server.";
    /// <summary>
    /// Shown in the rank and points labels whenever there is no data for the player.
    /// </summary>
    private const string NOT_APPLICABLE = "-";

    #endregion

    #region Members

    public GameObject LeaderBoardScreen;
    public SpriteText MyPosition;
    public SpriteText MyPoints;
    public UIScrollList ItemList;
    public GameObject LeaderBoardItemPrefab;
    public GameObject LeaderBoardNoDataItemPrefab;
    public GameObject PostingScoresTxt;
    public GameObject LoadingTxt;

    public WebServicesManager WebServiceManager;
    public GameMessageController GameMsgController;

    #endregion

    #region Fields

    private LeaderboardData _leaderBoardData;

    private AppController _appController;

    private PlayerData _playerData;

    private ScreenNavigationEventArgs _screenNavEventArgs;
    /// <summary>
    /// True only from the end of the entry animation until a dismissal starts; the response handler
    /// ignores every reply while it is false.
    /// </summary>
    private bool _isScreenActive;
    /// <summary>
    /// Credit reported by the server, held from the GET_CREDIT_POINTS reply until the
    /// NOTIFY_CREDIT_POINTS reply confirms it; it is added to the player's points only then.
    /// </summary>
    private long _creditPoints;

    #endregion

    #region Events

    public event ScreenDismissedDelegate ScreenDismissed;

    #endregion

    #region Properties

    /// <summary>
    /// Must be assigned before the screen is shown: the entry helper reads its Id, and the response
    /// handler changes and saves this same object.
    /// </summary>
    public PlayerData PlayerData
    {
        get { return _playerData; }
        set { _playerData = value; }
    }

    #endregion

    #region Methods

    private void Start()
    {
        PostingScoresTxt.active = false;
        LoadingTxt.active = false;

        ItemList.ClearList(true);

        _screenNavEventArgs = new ScreenNavigationEventArgs();

        // Subscribes once for the life of the object; the handler sorts replies by operation name.
        WebServiceManager.WebServiceResponseObtained += new WebServicesManager.WebServiceResponseObtainedDelegate(WebServicesManager_WebServiceResponseObtained);

        _isScreenActive = false;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void BringInLeaderBoard()
    {
        StartCoroutine("BringInLeaderBoardHelper");
    }

    /// <summary>
    /// Resets the labels, the list and the scroll position before the animation so data from the
    /// last visit is not shown. It then waits 1.1 seconds, opens the response gate and starts the
    /// chain with the credit points request.
    /// </summary>
    IEnumerator BringInLeaderBoardHelper()
    {
        LeaderBoardScreen.SetActiveRecursively(true);
        ItemList.ClearList(true);
        LoadingTxt.active = false;
        PostingScoresTxt.active = false;
        MyPosition.Text = NOT_APPLICABLE;
        MyPoints.Text = NOT_APPLICABLE;
        
        // Reset the scrollbar to the top
        ItemList.slider.Value = 0;

        iTweenEvent.GetEvent(LeaderBoardScreen, "LeaderBoardInAnim").Play();

        yield return new WaitForSeconds(1.1f);

        _isScreenActive = true;
        LoadingTxt.active = true;
        PostingScoresTxt.active = false;
        // Cleared before the new request, so a credit left from an earlier visit is not added
        // along with this one.
        _creditPoints = 0;

        WebServiceManager.GetCreditPoints(_playerData.Id);
    }

    public void DismissLeaderBoard(ScreenItem ToScreen)
    {
        // Closed at once, before the exit animation, so replies that arrive during it are ignored.
        _isScreenActive = false;
        
        StartCoroutine("DismissLeaderBoardScreen", ToScreen);
    }

    public void CloseButtonSelected()
    {
        DismissLeaderBoard(ScreenItem.MainMenu);
    }

    /// <summary>
    /// Calls KillServiceRequest before raising ScreenDismissed. The event is raised only when there
    /// are subscribers and the arguments are not null.
    /// </summary>
    public void OnScreenDismissed(ScreenNavigationEventArgs eventArgs)
    {
        WebServiceManager.KillServiceRequest();

        if (ScreenDismissed != null && null != eventArgs)
        {
            ScreenDismissed(this, eventArgs);
        }
    }

    /// <summary>
    /// Waits one second for the exit animation, hides the screen and then reports the move from
    /// LeaderBoard to ToScreen. The same ScreenNavigationEventArgs object is reused for every
    /// dismissal.
    /// </summary>
    IEnumerator DismissLeaderBoardScreen(ScreenItem ToScreen)
    {
        iTweenEvent.GetEvent(LeaderBoardScreen, "LeaderBoardOutAnim").Play();

        yield return new WaitForSeconds(1.0f);

        LeaderBoardScreen.SetActiveRecursively(false);

        _screenNavEventArgs.FromScreen = ScreenItem.LeaderBoard;
        _screenNavEventArgs.ToScreen = ToScreen;

        OnScreenDismissed(_screenNavEventArgs);
    }

    void ShowEmptyLeaderBoardData()
    {
        ItemList.ClearList(true);

        MyPosition.Text = NOT_APPLICABLE;
        MyPoints.Text = NOT_APPLICABLE;

        ItemList.CreateItem(LeaderBoardNoDataItemPrefab);
    }


    void ShowLeaderBoardData()
    {
        ItemList.ClearList(true);

        int numLeaderBoardEntries = _leaderBoardData.LeaderboardEntries.Length;

        // With no entries, the player's own rank and points are not shown either, even though the
        // reply carries them.
        if (0 == _leaderBoardData.LeaderboardEntries.Length)
        {
            MyPosition.Text = NOT_APPLICABLE;
            MyPoints.Text = NOT_APPLICABLE;
            ItemList.CreateItem(LeaderBoardNoDataItemPrefab);
        }
        else
        {
            MyPosition.Text = _leaderBoardData.PlayerRanking.ToString();
            MyPoints.Text = _leaderBoardData.PlayerPoints.ToString();

            // Rows are numbered from their index, 1 to numLeaderBoardEntries, in the order the
            // server sent them; the server's ranking values are not used for the rows.
            for (int i = 0; i < numLeaderBoardEntries; i++)
            {
                IUIListObject item = ItemList.CreateItem(LeaderBoardItemPrefab);

                LeaderBoardDisplayDataController display = (LeaderBoardDisplayDataController)item.gameObject.GetComponent(typeof(LeaderBoardDisplayDataController));
                display.Position = (i + 1).ToString() + ".";

                // Truncate name if it is too big
                if (_leaderBoardData.LeaderboardEntries[i].PlayerNickName.Length > 7)
                {
                    // Names longer than seven characters keep their first seven and gain two dots,
                    // so ABCDEFGHI becomes ABCDEFG.. while a seven-character name is shown whole.
                    display.Name = _leaderBoardData.LeaderboardEntries[i].PlayerNickName.Substring(0, 7) + "..";
                }
                else
                {
                    display.Name = _leaderBoardData.LeaderboardEntries[i].PlayerNickName;
                }
                
                display.Points = _leaderBoardData.LeaderboardEntries[i].Points.ToString();
            }
        }
    }

    /// <summary>
    /// Single handler for every web reply this screen uses; a successful reply for each operation
    /// either moves the chain on or ends it. Failures and timeouts only set errorMsg, and the alert
    /// at the end covers all four operations.
    /// </summary>
    void WebServicesManager_WebServiceResponseObtained(object sender, WebServiceResponseEventArgs eventArgs)
    {
        if (false == _isScreenActive)
        {
            return;
        }

        string errorMsg = string.Empty;

        if ("GET_LEADERBOARD" == eventArgs.Operation)
        {
            switch (eventArgs.ResponseType)
            {
                case WebServiceResponseType.Success:
                    switch (eventArgs.ResponseCode)
                    {
                        case OperationResponseCode.OperationSuccess:
                            // The response object is cast to LeaderboardData, so a successful
                            // reply must carry that type.
                            _leaderBoardData = (LeaderboardData)eventArgs.Response;
                            ShowLeaderBoardData();
                            break;

                        // NotSet is treated as an empty board. Other response codes leave the list
                        // as it was, which is already cleared on entry.
                        case OperationResponseCode.NotSet:
                            ShowEmptyLeaderBoardData();
                            break;

                        case OperationResponseCode.UserNotFoundInServer:
                            // Clearing the Id marks the player as having no server identity, and
                            // the save stores that before the screen sends the player to Login.
                            _playerData.Id = System.Guid.Empty;

                            PersistenceManager.SavePlayerData(_playerData);
                            DismissLeaderBoard(ScreenItem.Login);

                            break;

                    }
                    break;

                case WebServiceResponseType.Failure:
                    errorMsg = ERROR_CONNECTING_TO_SERVER;
                    break;

                case WebServiceResponseType.TimeOut:
                    errorMsg = UNABLE_TO_CONNECT_TO_SERVER;
                    break;
            }

            // Both indicators are hidden after any GET_LEADERBOARD reply, because it is the last
            // step of the chain.
            PostingScoresTxt.active = false;
            LoadingTxt.active = false;
        }
        else if ("POST_SCORE" == eventArgs.Operation)
        {
            switch (eventArgs.ResponseType)
            {
                case WebServiceResponseType.Success:
                    {
                        OperationResponseCode responseCode = eventArgs.ResponseCode;

                        if (OperationResponseCode.UserNotFoundInServer == responseCode)
                        {
                            _playerData.Id = Guid.Empty;

                            PersistenceManager.SavePlayerData(_playerData);
                            DismissLeaderBoard(ScreenItem.Login);
                        }
                        else
                        {
                            // After a successful post the points count as synced, so the
                            // GET_CREDIT_POINTS branch skips posting until Points changes again.
                            _playerData.LastSyncedPoints = _playerData.Points;
                            PostingScoresTxt.active = false;
                            LoadingTxt.active = true;
                            
                            WebServiceManager.GetLeaderBoard(_playerData, LEADERBOARD_DATA_MAX_LIMIT);
                        }
                    }
                    break;

                case WebServiceResponseType.Failure:
                    errorMsg = ERROR_CONNECTING_TO_SERVER;
                    break;

                case WebServiceResponseType.TimeOut:
                    errorMsg = UNABLE_TO_CONNECT_TO_SERVER;
                    break;
            }

        }
        else if (eventArgs.Operation == "GET_CREDIT_POINTS")
        {
            switch (eventArgs.ResponseType)
           {
                case WebServiceResponseType.Success:
                    {
                        OperationResponseCode responseCode = eventArgs.ResponseCode;
                        if (OperationResponseCode.UserNotFoundInServer == responseCode)
                        {
                            _playerData.Id = Guid.Empty;

                            PersistenceManager.SavePlayerData(_playerData);

                            DismissLeaderBoard(ScreenItem.Login);
                        }
                        else
                        {
                            // Example: with Points 1200, LastSyncedPoints 1200 and a credit of
                            // 300, the credit is notified. When that succeeds, Points becomes 1500
                            // and is saved and posted, then LastSyncedPoints becomes 1500 and the
                            // leaderboard is fetched. With a credit of 0, Points 1300 and
                            // LastSyncedPoints 1200, the score is posted directly; with the two
                            // equal, the leaderboard is fetched at once.
                            long credit = Convert.ToInt64(eventArgs.Response);
                            if (credit > 0)
                            {
                                _creditPoints = credit;
                                WebServiceManager.NotifyCreditPoints(_playerData.Id, credit);
                            }
                            else if (_playerData.LastSyncedPoints != _playerData.Points)
                            {
                                LoadingTxt.active = false;
                                PostingScoresTxt.active = true;
                                WebServiceManager.PostScores(_playerData);
                            }
                            else
                            {
                                PostingScoresTxt.active = false;
                                LoadingTxt.active = true;

                                WebServiceManager.GetLeaderBoard(_playerData, LEADERBOARD_DATA_MAX_LIMIT);
                            }
                        }
                    }
                    break;

                case WebServiceResponseType.Failure:
                    errorMsg = ERROR_CONNECTING_TO_SERVER;
                    break;

                case WebServiceResponseType.TimeOut:
                    errorMsg = UNABLE_TO_CONNECT_TO_SERVER;
                    break;
            }

        }
        else if (eventArgs.Operation == "NOTIFY_CREDIT_POINTS")
        {
            switch (eventArgs.ResponseType)
            {
                case WebServiceResponseType.Success:
                    {
                        OperationResponseCode responseCode = eventArgs.ResponseCode;

                        if (OperationResponseCode.UserNotFoundInServer == responseCode)
                        {
                            _playerData.Id = Guid.Empty;

                            PersistenceManager.SavePlayerData(_playerData);

                            DismissLeaderBoard(ScreenItem.Login);
                        }
                        else
                        {
                            // A false reply skips adding the credit and goes straight to the
                            // leaderboard; _creditPoints keeps its value until the next visit
                            // resets it.
                            bool success = Convert.ToBoolean(eventArgs.Response);
                            if (success)
                            {
                                LoadingTxt.active = false;
                                PostingScoresTxt.active = true;
                                // The credit is added once and zeroed right after. The player data
                                // is saved before posting, so the new total is stored locally
                                // whatever the post returns.
                                _playerData.Points += _creditPoints;
                                _creditPoints = 0;
                                PersistenceManager.SavePlayerData(_playerData);
                                WebServiceManager.PostScores(_playerData);
                            }
                            else
                            {
                                PostingScoresTxt.active = false;
                                LoadingTxt.active = true;

                                WebServiceManager.GetLeaderBoard(_playerData, LEADERBOARD_DATA_MAX_LIMIT);
                            }
                        }
                    }
                    break;

                case WebServiceResponseType.Failure:
                    errorMsg = ERROR_CONNECTING_TO_SERVER;
                    break;

                case WebServiceResponseType.TimeOut:
                    errorMsg = UNABLE_TO_CONNECT_TO_SERVER;
                    break;
            }

        }

        // errorMsg stays string.Empty unless a failure or a timeout set it.
        if (string.Empty != errorMsg)
        {
            PostingScoresTxt.active = false;
            LoadingTxt.active = false;

            // The alert has an empty title and carries the error text as its message.
            GameMsgController.BringInAlertScreen(string.Empty, errorMsg, MessageDialogType.Ok);
        }
    }

    #endregion

}
