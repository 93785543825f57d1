/*
 * One soldier row in a spawn list. It shows the soldier's first name, and its red and blue buttons
 * raise onClick with the config id and the team.
 */
using Signal;
using CyneTor.Helper;
using CyneTor.Type;
using UnityEngine;
using UnityEngine.UI;

public class StandaloneSoldierSpawnButtonMonobehaviour : MonoBehaviour
{
    [SerializeField]
    private Button _redButton;

    [SerializeField]
    private Button _blueButton;

    [SerializeField]
    private Text _soldierNameText;

    private SoldierConfig _soldierConfig;
    private Signal<uint, string> _onClick = new Signal<uint, string>();

    public SoldierConfig soldierConfig
    {
        get { return _soldierConfig; }
        // The name text must be assigned and the value non-null, because the setter reads
        // firstName at once.
        set
        {
            _soldierConfig = value;
            _soldierNameText.text = _soldierConfig.firstName;
        }
    }

    public Signal<uint, string> onClick { get { return _onClick; } }

    /// <summary>
    /// Each button passes its own team constant, so a single handler serves both.
    /// </summary>
    void Start()
    {
        _redButton.onClick.AddListener(() => {ClickHandler(TeamHelper.RED);});
        _blueButton.onClick.AddListener(() => {ClickHandler(TeamHelper.BLUE);});
    }

    void ClickHandler(string team)
    {
        _onClick.Execute(_soldierConfig.id, team);
    }
}
