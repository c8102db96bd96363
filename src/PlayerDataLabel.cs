/*
 * Keeps a Text showing one player count chosen in the inspector: coins, bolts, or owned cars,
 * helmets or arenas. It redraws on enable and on every GameManager player data change while
 * enabled, and drops the subscription on disable or destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Text))]
public class PlayerDataLabel : MonoBehaviour
{
    private enum DataType
    {
        Coins,
        Bolts,
        PlayerCars,
        PlayerHelmets,
        PlayerArenas,
    }

    [SerializeField]
    DataType _dataType;

    #region Runtime variables
    int		_currentAmount;
    #endregion


    #region Private methods
    protected virtual void OnEnable()
    {
        SubscribeToPlayerData( true );
        Refresh();
    }

    protected virtual void OnDisable()
    {
        SubscribeToPlayerData( false );
    }

    protected virtual void OnDestroy()
    {
        SubscribeToPlayerData( false );
    }

    protected virtual void Refresh()
    {
        Text targetText = GetComponent<Text>();
        targetText.text = Getcount().ToString();
    }

    /// <summary>
    /// Removing before adding keeps at most one registration. Without a GameManager the label is
    /// drawn once on enable and never updates.
    /// </summary>
    protected virtual void SubscribeToPlayerData( bool subscribe )
    {

        GameManager gameManager = GameManager.Instance;
        if (gameManager != null)
        {
            gameManager.OnPlayerDataChange -= Refresh;
            if (subscribe)
            {
                gameManager.OnPlayerDataChange += Refresh;
            }
        }
    }

    /// <summary>
    /// Reads the matching PlayerDataManager count. A data type with no case returns -1, which the
    /// label then shows as is.
    /// </summary>
    protected int Getcount()
    {
        PlayerDataManager playerDataManager = SingletonBase<PlayerDataManager>.Instance;
        switch (_dataType)
        {
            case DataType.Bolts: 
                return playerDataManager.GetBoltsCount (); 
            case DataType.Coins:
                return playerDataManager.GetCoinsCount();
            case DataType.PlayerCars: 
                return playerDataManager.GetPlayersCarCount ();
            case DataType.PlayerArenas: 
                return playerDataManager.GetPlayersArenaCount ();
            case DataType.PlayerHelmets: 
                return playerDataManager.GetPlayersHelmetCount ();
        }

        return -1;
    }

	protected IEnumerator CountDownRoutine()
	{
		yield return null;
	}

    #endregion
}
