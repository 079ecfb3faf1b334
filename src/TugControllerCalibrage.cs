/*
 * Runs a calibration walk measured relative to the train. The player's offset from the train
 * becomes the start, a goal is set 3.5 units further along x, and a suitcase is placed just past
 * the goal. After setCanBegin is called, Update starts timing when the player leaves the start and
 * passes the player's height to MenuController at the goal. The walk ends when the player returns
 * within sensibilite of the start or presses Escape; the component then resets its state and
 * disables itself.
 */
using System;
using UnityEngine;

public class TugControllerCalibrage : MonoBehaviour {
    MenuController menuController;
    /// <summary>
    /// (-99,-99,-99) marks an uninitialised start: Update calls InitValue while initialPosition
    /// equals it, and setToDefault restores it.
    /// </summary>
    Vector3 initialPosition = new Vector3(-99f, -99f, -99f);
    Vector3 endTUG;
    public Transform playerTransform;

    public Transform trainTransform;

    public float sensibilite;
    float startTime;
    float time;

    public GameObject suitcase;
    [SerializeField]
    bool testCanBegin;
    [SerializeField]
    bool testBegin;
    [SerializeField]
    bool pastByTheEnd;
    [SerializeField]
    bool endTest;

    public void Awake()
    {
        menuController = GetComponent<MenuController>();
        sensibilite = 0.1f;
    }

    public void setCanBegin()
    {
        testCanBegin = true;
    }

    public void setToDefault()
    {
        initialPosition = new Vector3(-99f, -99f, -99f);
        testCanBegin = false;
        testBegin = false;
        pastByTheEnd = false;
        endTest = false;
    }

    public void setSensibilite(float sensibilite)
    {
        this.sensibilite = sensibilite;
    }

    public void InitValue()
    {
        initialPosition = playerTransform.position - trainTransform.position;
        endTUG = new Vector3(initialPosition.x + 3.5f, initialPosition.y, initialPosition.z);
        // Start and goal are relative to the train, so the train position is added back to place
        // the suitcase in world space, 0.5 beyond the goal on x.
        suitcase.transform.position = new Vector3(endTUG.x + 0.5f + trainTransform.position.x, suitcase.transform.position.y, endTUG.z + trainTransform.position.z);
    }


    // Update is called once per frame
    void Update () {
        if (initialPosition.Equals(new Vector3(-99f, -99f, -99f)))
        {
            InitValue();
        }
        
        if (testCanBegin)
        {
            if (!testBegin && Vector3.Distance(initialPosition, playerTransform.position - trainTransform.position) > 0.1)
            {
                startTime = Time.time;
                testBegin = true;
            }
            else if (testBegin)
            {
                if (endTUG.x - (playerTransform.position.x - trainTransform.position.x) < 0.1f && !pastByTheEnd)
                {
                    pastByTheEnd = true;
                    menuController.setHeigth(playerTransform.position.y);
                }
                else if (pastByTheEnd && Vector3.Distance(initialPosition, playerTransform.position - trainTransform.position) < sensibilite)
                {
                    endTest = true;
                    setToDefault();
                    menuController.endTestCalibrage();
                    this.enabled = false;
                }
            }

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                endTest = true;
                setToDefault();
                menuController.endTestCalibrage();
                this.enabled = false;
            }
        }
    }

}
