/*
 * Speaks instructions for a heading, an altitude or a speed by chaining recorded clips through a
 * per-frame state machine, and getText builds a matching caption. sayDegrees, sayAltitude and
 * saySpeed each pick a three-step phrase and store the number as a string with direction, unit and
 * voice flags. Each then enters the phrase's first state and raises OnMessageRequested. Update
 * plays one clip per state, records the next state in next_state_after_wait and passes through
 * SAY_WAIT, which holds until the clip ends plus a short delay. Once indexSay runs past the
 * phrase, SAY_WAIT_AND_END raises OnMessageComplete and the machine goes idle.
 */
using UnityEngine;

public class TGSay : MonoBehaviour
{

    /// <summary>
    /// OnMessageRequested is raised by each say call after the first state is set;
    /// OnMessageComplete is raised after the final clip and delay.
    /// </summary>
    public event System.Action OnMessageComplete;
    public event System.Action OnMessageRequested;

    /// <summary>
    /// Every word clip array is indexed by voice: 0 for the instructor and 1 for the tower, as
    /// Update's speaker value selects.
    /// </summary>
    public AudioClip[] climbTo, descendTo, degrees, turnLeftTo, turnRightTo;
    public AudioClip[] feet, feets, meter, meters, kilometerPerHour, kilometersPerHour, milePerHour, milesPerHour;
    public AudioClip[] thousand, hundred, reachTheSpeedOf, and;
    /// <summary>
    /// The number arrays hold digits at 0-9, teen forms at 10 plus a digit and tens forms at 18
    /// plus a digit from 2 up, following the offsets used in Update. lazyProgramer is the fallback
    /// for any word state the default branch does not name.
    /// </summary>
    public AudioClip[] lazyProgramer, numbersInstrutor, numbersTower;

    /// <summary>
    /// Inspector triggers: setting one speaks testeSayThisNumber with the matching teste options on
    /// the next Update, then clears the flag.
    /// </summary>
    public bool playDegreesTalk;
    public bool playSpeedTalk;
    public bool playAltimeterTalk;
    bool sayTurnRight = true;
    bool sayClimb, instrutorSpeaking;
    bool sayFeet = true, sayKilometer = true;
    /// <summary>
    /// Seconds since the current clip stopped; every changeState resets it.
    /// </summary>
    float time;

    //for tests
    public float delayBetweenAudios = 0.08f, speedOfVolume = 0.005f;
    public int testeSayThisNumber = 1001;
    public bool testeIsInstrutorSpeaking = true;
    public bool testeIsTurnRight = true, testeIsFeet = true, testeIsKilometer = true;
    
    /// <summary>
    /// State ids. In Update, SAY_FEET_FEETS_METER_METERS (10) and SAY_MILES_PER_HOUR (18) also
    /// serve as offsets into the number clip arrays.
    /// </summary>
    const int SAY_TURN_LEFT_OR_RIGHT_TO = 0;	
	const int SAY_TURN_LEFT_TO = 1;
	const int SAY_TURN_RIGHT_TO = 2;
	const int SAY_NUMBER_DEGREES_X = 3;
	const int SAY_DEGREES= 5;
	const int SAY_WAIT = 6;
	const int SAY_IDLE = 7;
    const int SAY_CLIMB_TO = 8;
    const int SAY_NUMBER_NATURALLY = 9;
    const int SAY_FEET_FEETS_METER_METERS = 10;
    const int SAY_FEET = 11;
    const int SAY_METER = 12;
    const int SAY_FEETS = 13;
    const int SAY_METERS = 14;
    const int SAY_KILOMETER_PER_HOUR = 15;
    const int SAY_KILOMETERS_PER_HOUR = 16;
    const int SAY_MILE_PER_HOUR = 17;
    const int SAY_MILES_PER_HOUR = 18;
    const int SAY_REACH_THE_SPEED_OF = 19;
    const int SAY_AND = 20;
    const int SAY_LAZY_PROGRAMMER = 21;
    const int SAY_HUNDRED = 22;
    const int SAY_THOUSAND = 23;
    const int SAY_MILE_MILES_KILOMETER_KILOMETERS_PER_HOUR = 24;
    const int SAY_WAIT_AND_END = 25;

    /// <summary>
    /// The state to enter when the wait ends; each speaking state sets it before switching to
    /// SAY_WAIT.
    /// </summary>
    int next_state_after_wait;
    /// <summary>
    /// indexNumber walks the heading digits, indexNumberNatural walks the digits of a naturally
    /// read number, and indexSay is the current step of toSaySequence.
    /// </summary>
    int indexNumber, indexSay, indexNumberNatural;

    public AudioSource myAudio;
    /// <summary>
    /// Each phrase lists its steps in order. The degrees phrase reads its number digit by digit,
    /// e.g. 270 as two, seven, zero, while the other two phrases read it as a whole number.
    /// </summary>
    int[] phraseDegrees = new int[] { SAY_TURN_LEFT_OR_RIGHT_TO, SAY_NUMBER_DEGREES_X, SAY_DEGREES };
    int[] phraseAltimeter = new int[] { SAY_CLIMB_TO, SAY_NUMBER_NATURALLY, SAY_FEET_FEETS_METER_METERS };
    int[] phraseSpeed = new int[] { SAY_REACH_THE_SPEED_OF, SAY_NUMBER_NATURALLY, SAY_MILE_MILES_KILOMETER_KILOMETERS_PER_HOUR };
    int[] toSaySequence;

    int state_say = SAY_IDLE;

    private string stringFullNumber = string.Empty;

    /// <summary>
    /// Resolving the combined turn state here lets Update's default branch choose the left or right
    /// clip from state_say alone.
    /// </summary>
    public void changeState(int newState)
    {
		if (newState == SAY_TURN_LEFT_OR_RIGHT_TO) 
		{
            if (sayTurnRight)
                newState = SAY_TURN_RIGHT_TO;
            else
                newState = SAY_TURN_LEFT_TO;
		}

        state_say = newState;
        time = 0;        
    }

    /// <summary>
    /// The heading is converted to text with float formatting. indexNumber is reset later, in the
    /// default branch that plays the turn clip before the digits.
    /// </summary>
    public void sayDegrees(float degrees0a360, bool turnRight, bool isInstructor)
    {
        toSaySequence = phraseDegrees;
        indexSay = 0;

        stringFullNumber = string.Empty + degrees0a360;
        sayTurnRight = turnRight;
        instrutorSpeaking = isInstructor;

        changeState(phraseDegrees[indexSay]);

        if (OnMessageRequested != null)
            OnMessageRequested();
    }

    /// <summary>
    /// Chooses climb or descend by comparing the target with the current altitude in whole feet or
    /// meters, as isFeets selects.
    /// </summary>
    public void sayAltitude(int altitude, bool isFeets, bool isInstructor)
    {
        // Both values are whole units and the comparison is strict, so a target of 3000 at a
        // current 3000.9 feet reads as "descend to".
        int myGameplayAltitude = (int)(isFeets ? GameManager.instance.aircraft.instrumentsManager.GetAltitudeFeet() : GameManager.instance.aircraft.instrumentsManager.GetAltitudeMeters());

        toSaySequence = phraseAltimeter;
        indexSay = 0;

        stringFullNumber = string.Empty + altitude;
        indexNumberNatural = 0;
        sayFeet = isFeets;
        sayClimb = altitude > myGameplayAltitude;
        instrutorSpeaking = isInstructor;

        changeState(phraseAltimeter[indexSay]);

        if (OnMessageRequested != null)
            OnMessageRequested();
    }

    /// <summary>
    /// The speed is read naturally, up to six digits, followed by a unit that is singular only when
    /// the number is 1.
    /// </summary>
    public void saySpeed(int speed, bool isKilometer, bool isInstructor)
    {
        toSaySequence = phraseSpeed;
        indexSay = 0;

        stringFullNumber = string.Empty + speed;
        indexNumberNatural = 0;
        sayKilometer = isKilometer;
        instrutorSpeaking = isInstructor;


        changeState(phraseSpeed[indexSay]);

        if (OnMessageRequested != null)
            OnMessageRequested();
    }

    /// <summary>
    /// Builds the caption from the whole phrase rather than from playback progress, so it can be
    /// shown at once. It needs a prior say call, since toSaySequence starts null. sayDegrees(270,
    /// true, ...) gives "Turn right to 270 degrees.", and a climb to 3500 feet gives "Climb to 3500
    /// feets.".
    /// </summary>
    public string getText()
    {
        string toReturn = string.Empty;
        int nextNumber = 0;

        for (int i = 0; i < toSaySequence.Length; i++)
        {
            switch (toSaySequence[i])
            {

                case SAY_TURN_LEFT_OR_RIGHT_TO:
                    if (sayTurnRight)
                        toReturn += "turn right to";
                    else
                        toReturn += "turn left to";
                    break;

                case SAY_TURN_LEFT_TO:
                    toReturn += "turn left to";
                    break;

                case SAY_TURN_RIGHT_TO:
                    toReturn += "turn right to";
                    break;

                // Both number steps print the stored digits as they are, without spelling them
                // out.
                case SAY_NUMBER_DEGREES_X:

                case SAY_NUMBER_NATURALLY:
                    toReturn += string.Empty + stringFullNumber;
                    break;

                case SAY_DEGREES:
                    toReturn += "degrees";
                    break;

                case SAY_WAIT:
                    break;

                case SAY_IDLE:
                    break;

                case SAY_CLIMB_TO:
                    toReturn += sayClimb ? "climb to" : "descend to";
                    break;

                case SAY_FEET_FEETS_METER_METERS:
                    // Singular only when the number is 1, so 21 gives "feets".
                    nextNumber = stringFullNumber == "1" ? 1 : 0;

                    if (nextNumber == 1)
                    {
                        if (sayFeet)
                            toReturn += "feet";
                        else
                            toReturn += "meter";
                    }
                    else
                    {
                        if (sayFeet)
                            toReturn += "feets";
                        else
                            toReturn += "meters";
                    }
                    break;

                case SAY_FEET:
                    toReturn += "feet";
                    break;

                case SAY_METER:
                    toReturn += "meter";
                    break;

                case SAY_FEETS:
                    toReturn += "feets";
                    break;

                case SAY_METERS:
                    toReturn += "meters";
                    break;

                case SAY_KILOMETER_PER_HOUR:
                    toReturn += "kilometer per hour";
                    break;

                case SAY_KILOMETERS_PER_HOUR:
                    toReturn += "kilometers per hour";
                    break;

                case SAY_MILE_PER_HOUR:
                    toReturn += "mile per hour";
                    break;

                case SAY_MILES_PER_HOUR:
                    toReturn += "miles per hour";
                    break;

                case SAY_REACH_THE_SPEED_OF:
                    toReturn += "reach the speed of";
                    break;

                case SAY_AND:
                    toReturn += "and";
                    break;

                case SAY_LAZY_PROGRAMMER:
                    toReturn += "lazy programmer";
                    break;

                case SAY_HUNDRED:
                    toReturn += "hundred";
                    break;

                case SAY_THOUSAND:
                    toReturn += "thousand";
                    break;

                case SAY_MILE_MILES_KILOMETER_KILOMETERS_PER_HOUR:
                    nextNumber = stringFullNumber == "1" ? 1 : 0;
                    if (nextNumber == 1)
                    {
                        if (sayKilometer)
                            toReturn += "kilometer per hour";
                        else
                            toReturn += "mile per hour";
                    }
                    else
                    {
                        if (sayKilometer)
                            toReturn += "kilometers per hour";
                        else
                            toReturn += "miles per hour";
                    }
                    break;
            }

            // Capitalises the first character once the first step has been appended.
            if (i == 0)
            {
                toReturn = toReturn.Substring(0, 1).ToUpper() + toReturn.Substring(1);
            }

            toReturn += " ";
        }

        // Trim removes the space added after the last step before the period is appended.
        return toReturn.Trim() + ".";
    }
    /// <summary>
    /// Past the end of the phrase, the machine moves to the closing wait that signals completion.
    /// </summary>
    int getNextSay()
    {
        if (indexSay >= toSaySequence.Length)
            return SAY_WAIT_AND_END;
        return toSaySequence[indexSay];
    }
    
    // Update is called once per frame
    void Update()
    {
        if (playDegreesTalk)
        {
            playDegreesTalk = false;
            sayDegrees(testeSayThisNumber, testeIsTurnRight, testeIsInstrutorSpeaking);
        }
        if (playAltimeterTalk)
        {
            playAltimeterTalk = false;
            sayAltitude(testeSayThisNumber, testeIsFeet, testeIsInstrutorSpeaking);
        }
        if (playSpeedTalk)
        {
            playSpeedTalk = false;
            saySpeed(testeSayThisNumber, testeIsKilometer, testeIsInstrutorSpeaking);
        }

        // speaker selects the voice column of the word clip arrays: 0 for the instructor and 1 for
        // the tower.
        int speaker = 0;
        char[] digits;
        int nextNumber = 0;

        switch (state_say)
        {
            // Unit steps play nothing themselves; they pick the singular or plural word state and
            // wait, so the unit is spoken by the default branch after one extra delay.
            case SAY_MILE_MILES_KILOMETER_KILOMETERS_PER_HOUR:
                nextNumber = stringFullNumber == "1" ? 1 : 0;
                if (nextNumber == 1)
                {
                    if (sayKilometer)
                        next_state_after_wait = SAY_KILOMETER_PER_HOUR;
                    else
                        next_state_after_wait = SAY_MILE_PER_HOUR;
                }
                else
                {
                    if (sayKilometer)
                        next_state_after_wait = SAY_KILOMETERS_PER_HOUR;
                    else
                        next_state_after_wait = SAY_MILES_PER_HOUR;
                }
                changeState(SAY_WAIT);
                break;
            case SAY_FEET_FEETS_METER_METERS:

                nextNumber = stringFullNumber == "1" ? 1 : 0;

                if (nextNumber == 1)
                {
                    if (sayFeet)
                        next_state_after_wait = SAY_FEET;
                    else
                        next_state_after_wait = SAY_METER;
                }
                else
                {
                    if (sayFeet)
                        next_state_after_wait = SAY_FEETS;
                    else
                        next_state_after_wait = SAY_METERS;
                }

                changeState(SAY_WAIT);
                break;
            case SAY_NUMBER_NATURALLY:


                // Each pass reads one place from the left, and the count of digits left gives its
                // place value. With 3500, the first pass has 4 left and says "three", then
                // "thousand".
                digits = stringFullNumber.ToCharArray();
                int howManyNumbersLeft = digits.Length - indexNumberNatural;
                int nextNumberToSay = howManyNumbersLeft <= 0 ? 0 : int.Parse(digits[indexNumberNatural] + string.Empty);

                // Cleared so a silent zero can be told apart from a spoken digit below; silent
                // passes still go through the wait and its delay.
                myAudio.clip = null;

                switch (howManyNumbersLeft)
                {
                    // Hundred-thousands digit, followed by "hundred". For 250000 this gives "two
                    // hundred", then the tens clip for 5 on the next pass, then "thousand".
                    case 6:
                        myAudio.clip = instrutorSpeaking ? numbersInstrutor[nextNumberToSay] : numbersTower[nextNumberToSay];
                        next_state_after_wait = SAY_HUNDRED;
                        break;
                    // In the ten-thousands position, 1 reads a teen clip with the next digit and
                    // 2-9 a tens clip; 0 plays nothing. This case does not set next_state_after_wait,
                    // so the value from the previous step carries over.
                    case 5:
                        if (nextNumberToSay == 1)
                        {
                            int lastNumber = int.Parse(digits[indexNumberNatural + 1] + string.Empty);
                            myAudio.clip = instrutorSpeaking ? numbersInstrutor[SAY_FEET_FEETS_METER_METERS + lastNumber] : numbersTower[SAY_FEET_FEETS_METER_METERS + lastNumber];
                            next_state_after_wait = SAY_THOUSAND;
                            indexNumberNatural += 1;
                        }
                        else
                        if (nextNumberToSay == 0) { }
                        else
                        if (nextNumberToSay > 1)
                        {
                            myAudio.clip = instrutorSpeaking ? numbersInstrutor[SAY_MILES_PER_HOUR + nextNumberToSay] : numbersTower[SAY_MILES_PER_HOUR + nextNumberToSay];
                        }
                        break;
                    // The thousands digit is spoken only when nonzero, but "thousand" follows
                    // either way, so 20500 reads twenty, thousand, five, hundred.
                    case 4:
                        if (nextNumberToSay != 0)
                        {
                            myAudio.clip = instrutorSpeaking ? numbersInstrutor[nextNumberToSay] : numbersTower[nextNumberToSay];
                        }
                        next_state_after_wait = SAY_THOUSAND;
                        break;
                    // A zero hundreds digit is silent and leaves the following state unchanged,
                    // which is SAY_NUMBER_NATURALLY after a thousand or hundred step.
                    case 3:
                        if (nextNumberToSay != 0)
                        {
                            myAudio.clip = instrutorSpeaking ? numbersInstrutor[nextNumberToSay] : numbersTower[nextNumberToSay];

                            next_state_after_wait = SAY_HUNDRED;
                        }

                        break;

                    // A tens digit of 1 joins the ones digit into one teen clip and skips it, so
                    // 315 reads three, hundred, fifteen. A digit from 2 to 9 plays its tens clip,
                    // and the ones digit follows on the next pass.
                    case 2:
                        if (nextNumberToSay == 1)
                        {
                            int lastNumber = int.Parse(digits[indexNumberNatural + 1] + string.Empty);
                            myAudio.clip = instrutorSpeaking ? numbersInstrutor[SAY_FEET_FEETS_METER_METERS + lastNumber] : numbersTower[SAY_FEET_FEETS_METER_METERS + lastNumber];

                            indexNumberNatural += 1;
                        }
                        else if (nextNumberToSay != 0)
                        {
                            if (nextNumberToSay > 1)
                            {
                                myAudio.clip = instrutorSpeaking ? numbersInstrutor[SAY_MILES_PER_HOUR + nextNumberToSay] : numbersTower[SAY_MILES_PER_HOUR + nextNumberToSay];
                            }
                            else
                            {
                                myAudio.clip = instrutorSpeaking ? numbersInstrutor[nextNumberToSay] : numbersTower[nextNumberToSay];
                            }
                        }

                        break;
                    // A zero ones digit is silent, so 3500 plays nothing for its last two digits.
                    case 1:
                        if (nextNumberToSay != 0)
                        {
                            myAudio.clip = instrutorSpeaking ? numbersInstrutor[nextNumberToSay] : numbersTower[nextNumberToSay];
                        }

                        break;
                    // With every digit read, indexSay moves on to the phrase's unit step.
                    case 0:
                        indexSay++;
                        next_state_after_wait = getNextSay();

                        break;

                }

                // Moves past the digit just read; the teen branches have already added one for the
                // digit they consumed.
                indexNumberNatural++;

                if (myAudio.clip != null)
                {
                    // Each spoken number clip starts at 0.7, and SAY_WAIT raises the volume by
                    // speedOfVolume each waiting frame.
                    myAudio.volume = 0.7f;
                    myAudio.Play();
                }

                changeState(SAY_WAIT);
                break;



            // Every heading digit gets its own clip, zeros included, unlike the natural reading.
            case SAY_NUMBER_DEGREES_X:
                digits = stringFullNumber.ToCharArray();
                char digit = digits[indexNumber];

                nextNumber = int.Parse(digit + string.Empty);

                myAudio.clip = instrutorSpeaking ? numbersInstrutor[nextNumber] : numbersTower[nextNumber];
                myAudio.volume = 0.7f;

                speaker = 0;

                myAudio.Play();
                indexNumber++;

                // After the last digit, indexSay advances to the "degrees" word.
                if (indexNumber >= stringFullNumber.Length)
                {
                    //WAIT AND SAY DEGREES

                    indexSay++;
                    next_state_after_wait = getNextSay();
                }
                else
                {
                    next_state_after_wait = SAY_NUMBER_DEGREES_X;
                }

                changeState(SAY_WAIT);

                break;

            // The hundred and thousand words always hand back to the natural reader for the next
            // place.
            case SAY_HUNDRED:
                speaker = instrutorSpeaking ? 0 : 1;

                myAudio.clip = hundred[speaker];
                myAudio.Play();

                next_state_after_wait = SAY_NUMBER_NATURALLY;
                changeState(SAY_WAIT);
                break;

            case SAY_THOUSAND:
                speaker = instrutorSpeaking ? 0 : 1;

                myAudio.clip = thousand[speaker];
                myAudio.Play();

                next_state_after_wait = SAY_NUMBER_NATURALLY;
                changeState(SAY_WAIT);

                break;

            case SAY_WAIT:
                // Runs every frame. time grows only after the clip has stopped, so the delay
                // counts from the clip's end; with 0.08 s at 60 fps, five silent frames pass
                // before the next state.
                myAudio.volume = Mathf.Clamp(myAudio.volume + speedOfVolume, 0, 1);

                if (!myAudio.isPlaying)
                {
                    time += Time.deltaTime;
                    if (time > delayBetweenAudios)
                        changeState(next_state_after_wait);
                }

                break;
            // Waits the same way as SAY_WAIT, then raises OnMessageComplete once and goes idle so
            // it is not raised again.
            case SAY_WAIT_AND_END:
                myAudio.volume = Mathf.Clamp(myAudio.volume + speedOfVolume, 0, 1);

                if (!myAudio.isPlaying)
                {
                    time += Time.deltaTime;
                    if (time > delayBetweenAudios)
                    {
                        //sinaliza end
                        if (OnMessageComplete != null)
                            OnMessageComplete();

                        next_state_after_wait = SAY_IDLE;
                        changeState(SAY_IDLE);
                    }
                }

                break;
            case SAY_IDLE:
                break;
            // Handles each state that speaks a single word clip, such as the turn, climb, degrees,
            // unit, speed-intro and "and" states. It resets indexNumber for the heading digits
            // that follow a turn clip, plays the clip in the current voice and advances indexSay.
            default:

                indexNumber = 0;
                speaker = instrutorSpeaking ? 0 : 1;

                // Any state not listed here falls through to lazyProgramer, which is also how
                // SAY_LAZY_PROGRAMMER gets spoken.
                myAudio.clip = state_say == SAY_TURN_LEFT_TO ? turnLeftTo[speaker] :
                               state_say == SAY_TURN_RIGHT_TO ? turnRightTo[speaker] :

                               state_say == SAY_DEGREES ? degrees[speaker] :
                               state_say == SAY_FEET ? feet[speaker] :
                               state_say == SAY_FEETS ? feets[speaker] :
                               state_say == SAY_METER ? meter[speaker] :
                               state_say == SAY_METERS ? meters[speaker] :
                               state_say == SAY_KILOMETER_PER_HOUR ? kilometerPerHour[speaker] :
                               state_say == SAY_KILOMETERS_PER_HOUR ? kilometersPerHour[speaker] :
                               state_say == SAY_MILE_PER_HOUR ? milePerHour[speaker] :
                               state_say == SAY_MILES_PER_HOUR ? milesPerHour[speaker] :
                               state_say == SAY_REACH_THE_SPEED_OF ? reachTheSpeedOf[speaker] :
                               state_say == SAY_AND ? and[speaker] :
                               state_say == SAY_CLIMB_TO ? (sayClimb ? climbTo[speaker] : descendTo[speaker]) :



                            lazyProgramer[speaker];

                myAudio.Play();

                indexSay++;
                next_state_after_wait = getNextSay();
                changeState(SAY_WAIT);
                break;
        }
    }
}
