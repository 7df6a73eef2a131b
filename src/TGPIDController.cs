using System;
using UnityEngine;

/// <summary>
/// PID controller with optional feedforward (F * setpoint). The output is limited by output limits,
/// ramp rate and filter, and the integral term has anti-windup. There is no time step, so the gains
/// assume a fixed call rate.
/// </summary>
[Serializable]
public class TGPIDController
{
    public bool enabled;

    public float P = 0;           // factor for "proportional" control
    public float I = 0;           // factor for "integral" control
    public float D = 0;           // factor for "derivative" control
    public float F = 0;           //feedword coefficient
    public float maxIOutput = 0;  // maximum the I value can accumulate to
    public float maxError = 0;    // maximum error
    public float maxOutput = 0;   // maximum returned output
    public float minOutput = 0;   // minimum returned output
    public float setpoint = 0;    // desired value
    public float outputRampRate = 0;    // rate at which the output can change
    public float outputFilter = 0;      // strength of the output filter (0 - 1)

    public float setpointRange = 0;     // the range at which the setpoint will modify the target value

    //Running variables
    public float errorSum = 0;

    public float lastActual = 0;
    public bool firstRun = true;
    public bool reversed = false;

    public float lastOutput = 0;

    public void reset()
    {
        firstRun = true;
        errorSum = 0;
    }

    public void setOutputRampRate(float rate)
    {
        outputRampRate = rate;
    }

    public void setSetpointRange(float range)
    {
        setpointRange = range;
    }

    public void setOutputFilter(float strength)
    {
        // Only 0 or a value strictly between 0 and 1 is accepted. A value of 1 would hold the
        // output at lastOutput forever, so it is ignored.
        if (strength == 0 || bounded(strength, 0, 1))
            outputFilter = strength;
    }

    public TGPIDController(float p, float i, float d)
    {
        P = p;
        I = i;
        D = d;
        checkSigns();
    }

    //Allows for the definition of outside feedword
    public TGPIDController(float p, float i, float d, float f)
    {
        P = p;
        I = i;
        D = d;
        F = f;
        checkSigns();
    }

    //Functions to update constants online...
    public void setP(float p)
    {
        P = p;
        checkSigns();
    }

    public void setI(float i)
    {
        if (I != 0 && i != 0)
        {
            // Rescale the accumulated error so I * errorSum is unchanged when the gain changes.
            // Example: I=0.5, errorSum=10 gives 5; new i=0.25 gives errorSum 20, still 5.
            errorSum = errorSum * I / i;
        }
        if (maxIOutput != 0)
        {
            // Keep the errorSum clamp in error units so that I * maxError equals maxIOutput.
            maxError = maxIOutput / i;
        }
        I = i;
        checkSigns();
    }

    public void setD(float d)
    {
        D = d;
        checkSigns();
    }

    public void setF(float f)
    {
        F = f;
        checkSigns();
    }

    public void setPID(float p, float i, float d)
    {
        P = p;
        D = d;
        setI(i);
        checkSigns();
    }

    public void setPID(float p, float i, float d, float f)
    {
        P = p;
        D = d;
        F = f;
        setI(i);
        checkSigns();
    }

    public void setMaxIOutput(float maximum)
    {
        // maxError is used to limit the i windup, we need to constrain the scaled error
        maxIOutput = maximum;
        if (I != 0)
        {
            maxError = maxIOutput / I;
        }
    }

    //Specify a maximum output.
    //This method will set the minimum to the negative of the maximum
    public void setOutputLimits(float output)
    {
        setOutputLimits(-output, output);
    }

    public void setOutputLimits(float minimum, float maximum)
    {
        // Inverted limits are ignored and the previous limits stay in effect.
        if (maximum < minimum) return;
        maxOutput = maximum;
        minOutput = minimum;

        // Initialize maxIOutput to the output range whenever it is unset or larger than that range
        if (maxIOutput == 0 || maxIOutput > maximum - minimum)
        {
            setMaxIOutput(maximum - minimum);
        }
    }

    //Invert mode reverses the PID loop feedback direction for situations where more output
    //make the number go down instead of up
    public void setInvertedDirection(bool reversed)
    {
        this.reversed = reversed;
        checkSigns();
    }

    //The recommended sign check so we don't allow the PID sign to be changed to something unsupported
    private void checkSigns()
    {
        // Forces every gain to the sign of the loop direction. A negative gain given while not
        // reversed becomes positive.
        if (reversed)
        {  // all values should be below zero
            if (P > 0) P *= -1;
            if (I > 0) I *= -1;
            if (D > 0) D *= -1;
            if (F > 0) F *= -1;
        }
        else
        {  // all values should be above zero
            if (P < 0) P *= -1;
            if (I < 0) I *= -1;
            if (D < 0) D *= -1;
            if (F < 0) F *= -1;
        }
    }

    public void setSetPoint(float setpoint)
    {
        this.setpoint = setpoint;
    }

    public float getOutput(float actual, float setpoint)
    {
        this.setpoint = setpoint;
        if (setpointRange != 0)
        {
            // Only the local copy is clamped, and this.setpoint keeps the requested value.
            // Example: actual 10, range 2, requested 20 gives 12.
            setpoint = constrain(setpoint, (actual - setpointRange), (actual + setpointRange));
        }

        /* Calculate P term */
        float error;
        error = setpoint - actual;

        /* Calculate F term */
        float Foutput;
        Foutput = F * setpoint;
        float Poutput;
        Poutput = P * error;

        //If this hasn't been run before, we don't have a lastActual value yet
        //so this output should be zero and we should record our current value for next time
        if (firstRun)
        {
            // Seeding lastActual makes the first D term zero. Seeding lastOutput stops the ramp
            // limit from pulling the first output toward 0.
            lastActual = actual;
            lastOutput = Poutput + Foutput;
            firstRun = false;
        }

        /* Calculate D Term */
        float Doutput;
        // Derivative of the measurement rather than the error, so setpoint steps do not spike the
        // D term.
        Doutput = -D * (actual - lastActual);
        lastActual = actual;

        /* Calculate I term */
        float Ioutput;
        // Uses the sum from earlier calls; this call's error is added further below.
        Ioutput = I * errorSum;

        //The Integral term is limited directly so the R-PID doesn't windup
        if (maxIOutput != 0)
        {
            Ioutput = constrain(Ioutput, -maxIOutput, maxIOutput);
        }

        /* Calculate total output */
        float output;
        output = Foutput + Poutput + Ioutput + Doutput;
        // Anti-windup: while the output is saturated, the sum restarts from the current error
        // instead of growing.
        if (minOutput != maxOutput && !bounded(output, minOutput, maxOutput))
        {
            errorSum = error; // reset the error sum to a sane level
                              // Not setting it to 0 because that would cause discontinuities
        }
        else if (outputRampRate != 0 && !bounded(output, lastOutput - outputRampRate, lastOutput + outputRampRate))
        {
            errorSum = error;
        }
        else if (maxIOutput != 0)
        {
            errorSum = constrain(errorSum + error, -maxError, maxError);
        }
        else
        {
            errorSum += error;
        }
        if (outputRampRate != 0)
        {
            output = constrain(output, lastOutput - outputRampRate, lastOutput + outputRampRate);
        }
        // Limits apply only when min != max, so the default 0/0 means unlimited.
        if (minOutput != maxOutput)
        {
            output = constrain(output, minOutput, maxOutput);
        }
        if (outputFilter != 0)
        {
            // Example: filter 0.2, last 10, new 20 gives 10*0.2 + 20*0.8 = 18.
            output = lastOutput * outputFilter + output * (1 - outputFilter);
        }
        lastOutput = output;
        return output;
    }

    public float getOutput()
    {
        // Reuses the last measured value and the stored setpoint.
        return getOutput(lastActual, setpoint);
    }

    public float getOutput(float actual)
    {
        return getOutput(actual, setpoint);
    }

    private float constrain(float value, float min, float max)
    {
        if (value > max)
        {
            return max;
        }
        else if (value < min)
        {
            return min;
        }
        else { return value; }
    }

    private bool bounded(float value, float min, float max)
    {
        // Strict bounds: a value equal to a limit counts as outside.
        return (min < value) && (value < max);
    }
}
