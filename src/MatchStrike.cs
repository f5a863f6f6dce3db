/*
 * Runs a scripted match-lit horror sequence through one Update loop and several coroutines that
 * share its boolean fields. Each frame it raycasts from playerCamera for tagged triggers (radio,
 * exit door, lantern, key, bar door), shows the matching hint and acts on the E key. On left click
 * it rolls a random match strike against matchStrikeChance. A lit match sets matchLight.range and
 * starts a timed coroutine that later puts it out. The first light frees the view, switching the
 * radio off leads to the jumpscare, which reveals the lantern and key; the key opens the bar door,
 * and the first dungeon light ends in the credits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MatchStrike : MonoBehaviour
{
    /// <summary>
    /// Seconds a lit match burns before its burn coroutine puts it out; the in-position strike sets
    /// it to 4, and MatchIsOnFireJumpscare then sets it to 12 for every later strike.
    /// </summary>
    public int matchDuration = 8;
    /// <summary>
    /// Threshold out of 100: a roll from Random.Range(0, 100) (int overload, 0 to 99) lights only
    /// when above it, so with 60 the rolls 61 to 99 light (39 of 100), 0 to 59 fail, and exactly 60
    /// does neither.
    /// </summary>
    public float matchStrikeChance = 60;

    public PlayerMovement playerMovementScript;
    public MouseLook mouseLookScript;

    public GameObject tutorial;
    public GameObject credits;
    public GameObject transition;
    public GameObject interactHint;
    public GameObject interactHint2;
    public GameObject interactHint3;
    public GameObject interactHint4;
    public GameObject interactHint5;
    public GameObject interactHint6;
    public GameObject interactHint7;
    public GameObject interactHint8;
    public TMP_Text subtitle;

    /// <summary>
    /// Alternates the fail clips: true plays strikeFail1 and flips to false, false plays
    /// strikeFail2 and flips back to true.
    /// </summary>
    bool failPlayed = true;
    /// <summary>
    /// Cleared only by the radio handler; once false and the match is out, Update moves the player
    /// into the jumpscare position.
    /// </summary>
    bool RadioIsTurnedOn = true;
    /// <summary>
    /// Subtitle clears this while its no-key line shows, so E presses during that time don't start
    /// another Subtitle.
    /// </summary>
    bool playerIsAllowedToInteractWithExit = true;
    /// <summary>
    /// Cooldown gate owned by PlayerCanStrikeDelay: false for 0.8 s after each accepted click.
    /// </summary>
    bool playerCanStrikeMatch = true;

    public GameObject Player;
    public GameObject lanternObject;
    public GameObject keyObject;

    public Light matchLight;
    public Camera playerCamera;
    public float RayCastDistance = 3f;

    public AudioSource playerAudio;
    public AudioSource playerAudioNoReverb;
    public AudioSource playerAudio2;
    public AudioSource radioAudio;
    public AudioSource cryingAudio;
    public AudioSource ambienceAudio;
    public AudioSource radioMorseCode;
    public AudioSource musicPlayer;

    public AudioClip horrorNoise;
    public AudioClip strikeFail1;
    public AudioClip strikeFail2;
    public AudioClip matchPickup;
    public AudioClip lightSuccessful;
    public AudioClip matchIsOnFire;
    public AudioClip matchExtinguished;
    public AudioClip buttonSound;
    public AudioClip jumpscare;
    public AudioClip lanternPickUp;
    public AudioClip keyPickUp;
    public AudioClip barDoorStuck;
    public AudioClip barDoorOpen;
    public AudioClip shotgunRack;
    public AudioClip Gunshot;

    bool playerIsAllowedToInteractWithBarDoor = true;
    /// <summary>
    /// EnterBarDoor holds this false during the dungeon transition, which blocks the normal light
    /// branch until its last step.
    /// </summary>
    bool playerIsAllowedToStrikeMatch = true;

    /// <summary>
    /// Holds the integer roll as a float; compared against matchStrikeChance with &gt; and &lt;.
    /// </summary>
    float chanceToLight;
    bool matchIsLit;
    bool playerCanUseRadio;
    bool playerIsInPosition;
    /// <summary>
    /// Latches so the move into the jumpscare position happens once.
    /// </summary>
    bool jumpscareFailSafed;
    bool playerCanInteractWithExit;
    bool playerCanGrabLantern;
    bool playerCanGrabKey;
    bool playerHasLantern;
    bool playerHasKey;
    bool playerCanInteractWithBarDoor;
    bool playerHasOpenedBarDoor;
    bool playerHasLitMatchForFirstTime;
    /// <summary>
    /// Held true by Subtitle2 so the bar-door ray check stays off while the stuck message plays.
    /// </summary>
    bool barDoorRayTracingLocked;
    bool playerIsNowInDungeon;
    bool playerHasLitMatchInDungeon;
    /// <summary>
    /// Latches so only the first successful dungeon light runs the ending.
    /// </summary>
    bool dungeonFailSafed;

    /// <summary>
    /// Sets the opening state: tutorial shown, credits and transition hidden, lantern and key
    /// hidden until the jumpscare ends, match dark (range 0), every hint hidden.
    /// </summary>
    void Start()
    {
        tutorial.SetActive(true);
        credits.SetActive(false);
        transition.SetActive(false);
        subtitle.text = "";

        lanternObject.SetActive(false);
        keyObject.SetActive(false);

        matchLight.range = 0;

        interactHint.SetActive(false);
        interactHint2.SetActive(false);
        interactHint3.SetActive(false);
        interactHint4.SetActive(false);
        interactHint5.SetActive(false);
        interactHint6.SetActive(false);
        interactHint7.SetActive(false);
        interactHint8.SetActive(false);

    }


    /// <summary>
    /// Order matters within a frame: view lock, position check, then five raycast blocks each
    /// followed by its E handler, then the Fire1 strike.
    /// </summary>
    void Update()
    {
        // Until the first successful strike, rotation is forced to yaw 90 and mouse look is zeroed
        // every frame, so the tutorial view cannot move.
        if (playerHasLitMatchForFirstTime == false)
        {
            Player.transform.rotation = Quaternion.Euler(0, 90, 0);
            mouseLookScript.mouseSensitivity = 0;
        }

        if (playerHasLitMatchForFirstTime == true)
        {
            tutorial.SetActive(false);
        }

        // Restores sensitivity every frame from the first light until the key is taken; after that
        // Update stops touching it, so the zero set by EnterBarDoor stays.
        if (playerHasLitMatchForFirstTime == true && playerHasKey == false)
        {
            mouseLookScript.mouseSensitivity = mouseLookScript.mouseSensitivtyRevert;
        }

        if (matchIsLit == false)
        {
            interactHint.SetActive(false);
        }

        // Switching the radio off also puts the match out, so this runs on the next frame; it sets
        // playerIsInPosition and teleports the player to the jumpscare spot.
        if (matchIsLit == false && RadioIsTurnedOn == false && jumpscareFailSafed == false)
        {
            jumpscareFailSafed = true;
            playerIsInPosition = true;
            Player.transform.position = new Vector3(-28.27f, 18.73f, 1.19f);
        }

        // Each raycast block follows the same pattern: a hit on another tag clears the flag and
        // hint, and a miss clears them only when the flag is still set.
        RaycastHit hit;
        if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit, RayCastDistance))
        {
            //RADIO
            if (hit.collider.tag == "trig_radio" && matchIsLit == true && RadioIsTurnedOn == true)
            {
                playerCanUseRadio = true;
                interactHint.SetActive(true);
            }
            else
            {
                playerCanUseRadio = false;
                interactHint.SetActive(false);
            }
        }
        else if (playerCanUseRadio == true)
        {
            playerCanUseRadio = false;
            interactHint.SetActive(false);
        }

        // Switching the radio off also extinguishes the match immediately by stopping the burn
        // coroutine by name and running its extinguish steps inline; a string StopCoroutine only
        // stops coroutines started with the string overload, which is how MatchIsOnFire is always
        // started here.
        if (Input.GetKeyDown("e") && playerCanUseRadio == true && matchIsLit == true && RadioIsTurnedOn == true)
        {
            StopCoroutine("MatchIsOnFire");
            playerAudio.Stop();
            cryingAudio.Stop();
            playerAudio.PlayOneShot(matchExtinguished);
            playerAudio2.Stop();
            matchLight.range = 0;
            matchIsLit = false;
            radioAudio.Stop();
            playerAudio.PlayOneShot(buttonSound);
            RadioIsTurnedOn = false;
        }

        RaycastHit hit2;
        if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit2, RayCastDistance))
        {
            //EXIT DOOR
            if (hit2.collider.tag == "trig_exitdoor" && matchIsLit == true && playerIsAllowedToInteractWithExit == true)
            {
                playerCanInteractWithExit = true;
                interactHint2.SetActive(true);
            }
            else
            {
                playerCanInteractWithExit = false;
                interactHint2.SetActive(false);
            }
        }
        else if (playerCanInteractWithExit == true)
        {
            playerCanInteractWithExit = false;
            interactHint2.SetActive(false);
        }

        // Subtitle branches on playerHasKey itself; only its no-key branch blocks further exit
        // interaction while it runs.
        if (Input.GetKeyDown("e") && playerCanInteractWithExit == true && matchIsLit == true && playerIsAllowedToInteractWithExit == true)
        {
            StartCoroutine(Subtitle());
        }

        RaycastHit hit3;
        if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit3, RayCastDistance))
        {
            //LANTERN
            if (hit3.collider.tag == "trig_lantern" && matchIsLit == true)
            {
                playerCanGrabLantern = true;
                interactHint3.SetActive(true);
            }
            else
            {
                playerCanGrabLantern = false;
                interactHint3.SetActive(false);
            }
        }
        else if (playerCanGrabLantern == true)
        {
            playerCanGrabLantern = false;
            interactHint3.SetActive(false);
        }

        if (Input.GetKeyDown("e") && playerCanGrabLantern == true && matchIsLit == true)
        {
            playerHasLantern = true;
            // Stopping the burn timer leaves the match lit with no time limit. Until the dungeon,
            // playerHasLantern blocks further strikes.
            StopCoroutine("MatchIsOnFire");
            playerAudio.PlayOneShot(lanternPickUp);
            lanternObject.SetActive(false);
        }

        RaycastHit hit4;
        if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit4, RayCastDistance))
        {
            //Key
            if (hit4.collider.tag == "trig_key" && matchIsLit == true)
            {
                playerCanGrabKey = true;
                interactHint4.SetActive(true);
            }
            else
            {
                playerCanGrabKey = false;
                interactHint4.SetActive(false);
            }
        }
        else if (playerCanGrabKey == true)
        {
            playerCanGrabKey = false;
            interactHint4.SetActive(false);
        }

        // Holding the key switches the bar-door handlers below to the opening path and stops
        // Update restoring mouse sensitivity.
        if (Input.GetKeyDown("e") && playerCanGrabKey == true && matchIsLit == true)
        {

            playerAudio.PlayOneShot(keyPickUp);
            keyObject.SetActive(false);
            playerHasKey = true;
        }

        RaycastHit hit5;
        if (Physics.Raycast(playerCamera.transform.position, playerCamera.transform.forward, out hit5, RayCastDistance))
        {
            //KEY DOOR
            if (hit5.collider.tag == "trig_bardoor" && playerHasOpenedBarDoor == false && barDoorRayTracingLocked == false && matchIsLit == true)
            {
                playerCanInteractWithBarDoor = true;
                interactHint5.SetActive(true);
            }
            else
            {
                playerCanInteractWithBarDoor = false;
                interactHint5.SetActive(false);
            }
        }
        else if (playerCanInteractWithBarDoor == true)
        {
            playerCanInteractWithBarDoor = false;
            interactHint5.SetActive(false);
        }

        // Without the key, Subtitle2 plays the stuck sound and message and locks both the ray
        // check and this handler until it ends.
        if (Input.GetKeyDown("e") && playerCanInteractWithBarDoor == true && playerHasKey == false && playerIsAllowedToInteractWithBarDoor == true && matchIsLit == true)
        {
            StartCoroutine(Subtitle2());
        }

        // Opens once: playerHasOpenedBarDoor also keeps the ray check from offering the door
        // again. This handler doesn't test matchIsLit itself, but the ray check that sets
        // playerCanInteractWithBarDoor does.
        if (Input.GetKeyDown("e") && playerCanInteractWithBarDoor == true && playerHasKey == true && playerHasOpenedBarDoor == false)
        {
            playerHasOpenedBarDoor = true;
            StartCoroutine(EnterBarDoor());
        }

        if (Input.GetButtonDown("Fire1")) //if player presses left click. replace Fire1 with your desired input
        {
            // A click counts only after the cooldown and when the player lacks the lantern or is
            // in the dungeon; the cooldown restarts on every such click, even if the match is
            // already lit and nothing else happens.
            if (playerCanStrikeMatch == true && (playerHasLantern == false || playerIsNowInDungeon == true))
            {
                StartCoroutine(PlayerCanStrikeDelay());

                if (matchIsLit == false)
                {
                    chanceToLight = Random.Range(0, 100); //Random number between 0 and 99

                    // Normal light outside the jumpscare position: the first inner branch covers
                    // every pre-dungeon light with a timed burn, the second only the first dungeon
                    // light, which starts the ending.
                    if (chanceToLight > matchStrikeChance && playerIsInPosition == false && playerIsAllowedToStrikeMatch == true)
                    {
                        //lits the match
                        if (playerIsNowInDungeon == false)
                        {
                            playerHasLitMatchForFirstTime = true;
                            matchIsLit = true;
                            if (playerIsNowInDungeon == false)
                            {
                                playerAudio.PlayOneShot(lightSuccessful);
                            }
                            if (playerIsNowInDungeon == true)
                            {
                                playerAudioNoReverb.PlayOneShot(lightSuccessful);
                            }
                           
                            matchLight.range = 8.29f;

                            StartCoroutine("MatchIsOnFire");
                        }

                        // Later successful rolls in the dungeon skip both branches, because
                        // dungeonFailSafed stays true, and light nothing.
                        if (playerIsNowInDungeon == true && dungeonFailSafed == false)
                        {
                            dungeonFailSafed = true;

                            playerHasLitMatchForFirstTime = true;
                            matchIsLit = true;
                            if (playerIsNowInDungeon == false)
                            {
                                playerAudio.PlayOneShot(lightSuccessful);
                            }
                            if (playerIsNowInDungeon == true)
                            {
                                playerAudioNoReverb.PlayOneShot(lightSuccessful);
                            }

                            matchLight.range = 8.29f;

                            StartCoroutine(PlayerIsNowFucked());

                            StartCoroutine("MatchIsOnFire");
                        }


                    }
                    // In position, a successful roll starts the jumpscare: a 4 s burn through
                    // MatchIsOnFireJumpscare, crying and horror sounds, and movement dropped to
                    // speedStuck; playerIsAllowedToStrikeMatch is not checked here.
                    if (chanceToLight > matchStrikeChance && playerIsInPosition == true)
                    {
                        matchDuration = 4;
                        matchIsLit = true;
                        playerAudio.PlayOneShot(lightSuccessful);
                        matchLight.range = 8.29f;
                        StartCoroutine("MatchIsOnFireJumpscare");
                        cryingAudio.Play();
                        playerAudio.PlayOneShot(horrorNoise);
                        playerAudio2.PlayOneShot(jumpscare);
                        playerMovementScript.speed = playerMovementScript.speedStuck;
                    }
                    // A roll equal to the threshold matches neither this case nor the lighting
                    // ones, so only the cooldown runs.
                    if (chanceToLight < matchStrikeChance) //if it doesnt light.
                    {
                        //fails strike
                        if (failPlayed == true)
                        {
                            if (playerIsNowInDungeon == false)
                            {
                                playerAudio.PlayOneShot(strikeFail1);
                            }
                            if (playerIsNowInDungeon == true)
                            {
                                playerAudioNoReverb.PlayOneShot(strikeFail1);
                            }
                            failPlayed = false;
                            // The return skips the next if, which would otherwise see failPlayed
                            // just set to false and play the second clip on the same click.
                            return;
                        }
                        if (failPlayed == false)
                        {
                            if (playerIsNowInDungeon == false)
                            {
                                playerAudio.PlayOneShot(strikeFail2);
                            }
                            if (playerIsNowInDungeon == true)
                            {
                                playerAudioNoReverb.PlayOneShot(strikeFail2);
                            }
                            failPlayed = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ending sequence: after 2 s the gunshot plays through musicPlayer at volume scale 10, both
    /// player sources are muted and the transition shown; 3 s later the credits appear.
    /// </summary>
    public IEnumerator PlayerIsNowFucked()
    {
        StopCoroutine("MatchIsOnFire");
        yield return new WaitForSeconds(2f);
        musicPlayer.PlayOneShot(Gunshot, 10f);
        playerAudio.mute = true;
        playerAudioNoReverb.mute = true;
        transition.SetActive(true);
        yield return new WaitForSeconds(3f);
        credits.SetActive(true);
    }

    /// <summary>
    /// Bar-door transition: marks the dungeon, blocks normal strikes and freezes movement; after 2
    /// s it darkens the match, silences the level audio, stops the burn timer and places the player
    /// in the dungeon. Strikes reopen 2 s later, after the shotgun rack sound. Speed and mouse
    /// sensitivity are left at zero.
    /// </summary>
    public IEnumerator EnterBarDoor()
    {
        // Set first so the strike check ignores the lantern from now on.
        playerIsNowInDungeon = true;
        playerIsAllowedToStrikeMatch = false;

        playerAudio.PlayOneShot(barDoorOpen);

        playerMovementScript.speed = 0;

        yield return new WaitForSeconds(2);

        matchLight.range = 0;
        radioAudio.Stop();
        radioMorseCode.Stop();
        musicPlayer.Stop();
        ambienceAudio.Stop();
        matchIsLit = false;

        StopCoroutine("MatchIsOnFire");

        playerMovementScript.speed = 0;
        mouseLookScript.mouseSensitivity = 0;

        Player.transform.position = new Vector3(-35.71152f, 16.62f, -12.28955f);
        Player.transform.rotation = Quaternion.Euler(0f, 168.686f, 0f);

        yield return new WaitForSeconds(1);

        musicPlayer.PlayOneShot(shotgunRack);

        yield return new WaitForSeconds(1);

        playerIsAllowedToStrikeMatch = true;
    }

    /// <summary>
    /// With no key, shows a 2.5 s line and blocks exit interaction meanwhile; with the key, shows a
    /// longer 3.5 s line without blocking, so repeated presses can overlap.
    /// </summary>
    public IEnumerator Subtitle() //can interact with door
    {
        if (playerHasKey == false)
        {
            playerIsAllowedToInteractWithExit = false;
            interactHint2.SetActive(false);
            subtitle.text = "I haven't explored enough yet.";
            yield return new WaitForSeconds(2.5f);
            subtitle.text = "";
            playerIsAllowedToInteractWithExit = true;
        }
        if (playerHasKey == true)
        {
            subtitle.text = "That was some crazy shit, but I still feel like I haven't explored enough.";
            yield return new WaitForSeconds(3.5f);
            subtitle.text = "";
        }
    }

    /// <summary>
    /// The text appears 1 s after the stuck sound and stays 2.5 s; both lock flags are held for the
    /// full 3.5 s.
    /// </summary>
    public IEnumerator Subtitle2()
    {
        barDoorRayTracingLocked = true;
        playerIsAllowedToInteractWithBarDoor = false;
        playerAudio.PlayOneShot(barDoorStuck);
        yield return new WaitForSeconds(1f);
        subtitle.text = "I don't have a key.";
        yield return new WaitForSeconds(2.5f);
        subtitle.text = "";
        playerIsAllowedToInteractWithBarDoor = true;
        barDoorRayTracingLocked = false;
    }

    /// <summary>
    /// Limits strike attempts to one per 0.8 s.
    /// </summary>
    public IEnumerator PlayerCanStrikeDelay()
    {
        playerCanStrikeMatch = false;
        yield return new WaitForSeconds(0.8f);
        playerCanStrikeMatch = true;
    }

    /// <summary>
    /// Normal burn timer: plays the burning clip, waits matchDuration seconds, then stops the
    /// player sources, plays the extinguish clip and darkens the light.
    /// </summary>
    public IEnumerator MatchIsOnFire()
    {
        playerAudio.PlayOneShot(matchIsOnFire);

        yield return new WaitForSeconds(matchDuration);

        playerAudio.Stop();
        cryingAudio.Stop();
        playerAudio.PlayOneShot(matchExtinguished);
        playerAudio2.Stop();
        matchLight.range = 0;
        matchIsLit = false;
    }

    /// <summary>
    /// Same burn as MatchIsOnFire, but the name-based stops elsewhere don't cancel it; it then
    /// moves the player out, sets later burns to 12 s, restores speedRevert, reveals the lantern
    /// and key, leaves position mode and starts the Morse code.
    /// </summary>
    public IEnumerator MatchIsOnFireJumpscare()
    {
        playerAudio.PlayOneShot(matchIsOnFire);

        yield return new WaitForSeconds(matchDuration);

        playerAudio.Stop();
        cryingAudio.Stop();
        playerAudio.PlayOneShot(matchExtinguished);
        playerAudio2.Stop();
        matchLight.range = 0;
        matchIsLit = false;
        Player.transform.position = new Vector3(15.64f, 10.94f, 10.91f);
        matchDuration = 12;
        playerMovementScript.speed = playerMovementScript.speedRevert;
        lanternObject.SetActive(true);
        keyObject.SetActive(true);
        playerIsInPosition = false;
        radioMorseCode.Play();
    }


}
