/*
 * Runs a scripted general tutorial as coroutines: once the level has started, it plays three
 * transmissions, then waits until the shared "TutorialsRead" counter reaches five before sending
 * two closing messages and ending the game. The tutorialInProgress flag stops a repeat call from
 * replaying the sequence.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GeneralTutorial : Tutorial
{
    private string senderName;
    private string playerName;
    private string senderPortrait;
    private string playerPortrait;
    #region Initialization
    public GeneralTutorial()
    {
        senderName = string.Empty;
        playerName = string.Empty;

        const string prefix = "GUI/Portraits/";
        // Both portraits resolve to the same path, while both names start empty.
        senderPortrait = RuntimeServices.op_Addition(prefix, "MarinePortrait");

        playerPortrait = RuntimeServices.op_Addition(prefix, "MarinePortrait");
    }

    public override IEnumerator AwakeRoutine()
    {
        // Polls once per frame, testing levelManager before reading levelStarted on it.
        while (!(LevelManager.levelManager && LevelManager.levelManager.levelStarted))
        {
            yield return null;
        }

        StartCoroutine_Auto(StartTutorial());
    }
    #endregion

    #region Methods
    public override IEnumerator StartTutorial()
    {
        // The flag is set and never cleared here, so later calls return at once.
        if (tutorialInProgress)
            yield break;

        tutorialInProgress = true;

        var keyBindings = NetworkLevelLoad.networkLevelLoad.GetKeyBindings();
        {
            yield return StartCoroutine_Auto(TransmitAndWait(senderName, "TUTORIAL_GENERAL1", senderPortrait, transmissionType));
            yield return StartCoroutine_Auto(TransmitAndWait(senderName, "TUTORIAL_GENERAL2", playerPortrait, transmissionType));
            yield return StartCoroutine_Auto(SendTransmissionKey(senderName, "TUTORIAL_GENERAL3", senderPortrait, TransmissionType.ClassicNoClick));
            // CleanUp is started without being awaited, so it runs alongside the counter wait
            // below.
            StartCoroutine_Auto(CleanUp());
            {
                // Without this key, the coroutine ends here, and the closing messages and EndGame
                // never run.
                if (!Variables.variables.vars.ContainsKey("TutorialsRead"))
                    yield break;

                while (true)
                {
                    // Check if tutorial is Complete
                    var numReadInt = RuntimeServices.UnboxInt32(Variables.variables.vars["TutorialsRead"]);

                    // A count of 4 waits another frame, and 5 or more moves on.
                    if (numReadInt >= 5)
                    {
                        break;
                    }
                    yield return null;
                }

                yield return new WaitForSeconds(2f);

                yield return StartCoroutine_Auto(TransmitAndWait(senderName, "TUTORIAL_GENERAL4", senderPortrait, transmissionType));
                yield return StartCoroutine_Auto(TransmitAndWait(senderName, "TUTORIAL_GENERAL5", playerPortrait, transmissionType));
                yield return new WaitForSeconds(2f);
                NetworkLevelLoad.networkLevelLoad.EndGame(true);
            }
        }
    }
    #endregion
}
