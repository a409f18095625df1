namespace EnigmaNET
{
using System;
using System.ComponentModel;
using System.Windows.Forms;

/**
 * <summary>Base class for the different kind of parameters.</summary>
 * <remarks>
 * A complete parameter tree can be created by retrieving a Parameter,
 * RangeParameter, ScalarParameter or UnsignedScalarParameter object without
 * knowing the parameter's true type. The retrieved parameter will internally
 * already have the correct type which cannot be changed afterwards.
 * </remarks>
 */
public class Parameter : System.ComponentModel.Component {
    /// <summary>
    /// Created in the constructor and never replaced, so every query on this object reaches the
    /// same sampler object id and parameter number.
    /// </summary>
    protected ParameterImpl mrImpl;

    /**
     * <summary>Constructor with given id.</summary>
     *
     * <param name="rSampler">sampler on which this parameter is used on</param>
     * <param name="iObjectId">sampler object id (for instance: voice 2 or LFO 1)</param>
     * <param name="iParamId">parameter number as uint32</param>
     */
    public Parameter(SamplerImpl rSampler, int iObjectId, int iParamId) {
        this.mrImpl = new ParameterImpl(rSampler, iObjectId, iParamId);
    }

    /**
     * <summary>Returns true if this parameter is applicable in the current
     * context.</summary>
     *
     * <remarks> Example: the EG4 is only available for instruments which has
     * a <I>Hard mixed</I> Dimension on which EG4 is bound to. So querying
     * this parameter returns false (= invalid) for instruments which do not
     * have this dimension specified.</remarks>
     */
    public unsafe bool Valid() {  
        // The pointer is refreshed before every read, so each query reflects the sampler's current
        // state rather than the state at construction.
        this.mrImpl.UpdatePointer();
        // A missing pointer counts as not applicable; the enabled check runs only when a pointer
        // exists.
        return (this.mrImpl.mpParam != null && Module1.IsParameterEnabled(this.mrImpl.mpParam)) ? true : false;
    }

    /**
     * <summary>Returns true if this parameter is defined by the instrument,
     * false if it's defined by the sampler engine.</summary>
     *
     * <remarks>Example: an instrument can override a parameter that appears
     * on the Instr.View tab (CC control); in this case the parameter's value
     * will be defined by the instrument and thus from external sources like
     * a connected MIDI keyboard, but is not defined by the sampler side
     * directly, in this case the method returns false.</remarks>
     */
    public unsafe bool Default() {
        this.mrImpl.UpdatePointer();
        // A missing pointer makes this return false as well, the same result as for a locked
        // parameter.
        return (this.mrImpl.mpParam != null && !Module1.IsParameterLocked(this.mrImpl.mpParam)) ? true : false;
    }
}

/**
 * <summary>Parameter with value range.</summary>
 *
 * <remarks> This is a specialized version of Parameter for parameters which
 * have a range of values (as opposed to a parameter with pre-defined enum
 * items). </remarks>
 *
 * <see cref="ScalarParameter"/>
 */
public class RangeParameter : Parameter {
    public RangeParameter(SamplerImpl rSampler, int iObjectId, int iParamId) : base(rSampler, iObjectId, iParamId) {}

    /**
     * <summary>Minimum applicable value in the range.</summary>
     */
    [Description("Minimum applicable value in the range")]
    public unsafe float Min {
        get {
            this.mrImpl.UpdatePointer();
            // When no pointer is available the result is 0, which cannot be told apart from a real
            // minimum of 0.
            return (this.mrImpl.mpParam != null) ? Module1.GetRangeMin(this.mrImpl.mpParam) : 0f;
        }
    }

    /**
     * <summary>Maximum applicable value in the range.</summary>
     */
    [Description("Maximum applicable value in the range")]
    public unsafe float Max {
        get {
            this.mrImpl.UpdatePointer();
            return (this.mrImpl.mpParam != null) ? Module1.GetRangeMax(this.mrImpl.mpParam) : 0f;
        }
    }

    /**
     * <summary>Step/increment size in the range.</summary>
     */
    [Description("Step/increment size in the range")]
    public unsafe float Step {
        get {
            this.mrImpl.UpdatePointer();
            // The value is read through GetParameterValue, the same call ToString uses for its
            // middle field.
            return (this.mrImpl.mpParam != null) ? Module1.GetParameterValue(this.mrImpl.mpParam) : 0f;
        }
    }

    /**
     * <summary>Returns the whole range as human readable string.</summary> 
     *
     * <example>For example a parameter <I>Cutoff</I> might return the
     * following string: <I>0:0:1</I>, that is minimum
     * value: 0, step size: 0, maximum value: 1.</example>
     */
    public override unsafe string ToString() {
        this.mrImpl.UpdatePointer();
        // The format is min:value:max, with GetParameterValue supplying the middle field; for
        // example 0, 0.5 and 1 give "0:0.5:1". "n.a." is returned when no pointer is available.
        return (this.mrImpl.mpParam != null) ?
               string.Format("{0:G}:{1:G}:{2:G}", Module1.GetRangeMin(this.mrImpl.mpParam),
                            Module1.GetParameterValue(this.mrImpl.mpParam), Module1.GetRangeMax(this.mrImpl.mpParam))
               : "n.a.";
    }
}

/**
 * <summary>Parameter with a single scalar value.</summary>
 *
 * <remarks> This is a specialized version of Parameter for parameters which
 * are just single scalar values (as opposed to a range). </remarks>
 *
 * <see cref="RangeParameter"/>
 */
public class ScalarParameter : Parameter {
    public ScalarParameter(SamplerImpl rSampler, int iObjectId, int iParamId) : base(rSampler, iObjectId, iParamId) {}

    /**
     * <summary>Return the scalar/single value as floating point
     * number.</summary> */
    [Description("Value as a floating point number")]
    public unsafe float Value {
        get {
            this.mrImpl.UpdatePointer();
            // Returns 0 when no pointer is available, so callers needing to tell that apart from a
            // real 0 should check Valid() first.
            return (this.mrImpl.mpParam != null) ? Module1.GetScalarValue(this.mrImpl.mpParam) : 0f;
        }
    }
}

/**
 * <summary>Parameter with a single scalar value.</summary>
 *
 * <remarks> This is a specialized version of Parameter for parameters which
 * are just single scalar values (as opposed to a range). </remarks>
 *
 * <see cref="RangeParameter"/>
 */
public class UnsignedScalarParameter : Parameter {
    public UnsignedScalarParameter(SamplerImpl rSampler, int iObjectId, int iParamId) : base(rSampler, iObjectId, iParamId) {}

    /**
     * <summary>Return the scalar/single value as unsigned integer
     * number.</summary> */
    [Description("Value as an unsigned number")]
    public unsafe uint Value {
        get {
            this.mrImpl.UpdatePointer();
            // The unsigned value is taken from GetParameterIndex; 0 is returned when no pointer is
            // available.
            return (this.mrImpl.mpParam != null) ? Module1.GetParameterIndex(this.mrImpl.mpParam) : 0u;
        }
    }
}

/**
 * <summary>Exception to be thrown when a parameter was out of range.</summary>
 *
 * <remarks> Even though scripts are always being executed within the <I>gig
 * Designer GUI thread context</I> in certain cases an exception might be
 * thrown within the real-time audio thread though. So forcing developers to
 * watch out for exceptions to avoid the GUI from crashing in such cases and
 * most likely requiring them to force React()/HaveRealtimeAccess() even
 * though Play()'ing is very safe. Thus it is best to <I>not</I> throw an
 * exception in such cases.
 * </remarks>
 */
public class ParameterOutOfRangeException : Exception {
    private RangeParameter mrViolatedRange;

    /// <summary>
    /// Min and Max are read once, while the message is being built, so the text records the range
    /// at throw time even if the live range changes later.
    /// </summary>
    public ParameterOutOfRangeException(RangeParameter rViolatedRange) : 
        base("Parameter is out of range (" + rViolatedRange.Min + " <= value <= " + rViolatedRange.Max + ")") {
        this.mrViolatedRange = rViolatedRange;
    }
    public ParameterOutOfRangeException(string rMessage, Exception rInner) : base(rMessage, rInner) {
        // Only the range constructor sets ViolatedRange; every other constructor leaves it null.
        this.mrViolatedRange = null;
    }
    public ParameterOutOfRangeException(string rMessage) : base(rMessage) {
        this.mrViolatedRange = null;
    }
    public ParameterOutOfRangeException() {
        this.mrViolatedRange = null;
    }

    /// <summary>
    /// May be null, so callers must check it before reading Min or Max from it.
    /// </summary>
    public RangeParameter ViolatedRange {
        get {return this.mrViolatedRange;}
    }
}
}//namespace
