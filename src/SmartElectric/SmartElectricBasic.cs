/*
 * Solves basic electrical relations between the symbols U, I, R, P, G, Q, t, C, W, f, Z, L, Ut, It
 * and four Greek symbols. Execute builds one quantity object per symbol, passes the list with the
 * call's arguments to self.GetMfParms, and copies this.Result() into self when that succeeds. Each
 * NamedNumberElectric_* subclass overrides GetNumber. It returns its stored Value when one is set,
 * and otherwise tries a fixed sequence of formulas over its siblings, reached through the parent
 * SmartEBasic, storing the first one whose inputs are all set. Siblings are read by Value rather
 * than by GetNumber, so a quantity derived by one call becomes an input for later calls, and the
 * order in which quantities are asked for decides which can be solved.
 */
using AlraVio;
using System;
using System.Collections.Generic;

namespace SmartElectric
{
    /// <summary>
    /// Holds the quantity objects for one evaluation; the public fields give the formula classes
    /// direct access to each entry, so they can read sibling values by symbol.
    /// </summary>
    public class SmartEBasic : AlraVio.SmartFunction
    {
        /// <summary>
        /// Returns the success flag from GetMfParms. self ends up holding this.Result() when that
        /// succeeds and the result is non-null, and is nil otherwise.
        /// </summary>
        internal bool Execute(Number self, Token[] args)
        {
            // self is cleared up front and only overwritten below when parameter reading succeeds
            // and a result exists.
            self.SetNil();
            bool result = true;

            // The list and its objects are created anew on every call, so values stored during a
            // previous evaluation do not carry over into this one.
            names = new List<NamedNumber>();
            // Each entry gets parent = this. Every GetNumber override casts parent to SmartEBasic
            // with as, so an entry with a parent of another type would get null and throw on the
            // member access.
            names.Add(new NamedNumberElectric_U {name="U", parent = this});
            names.Add(new NamedNumberElectric_I {name="I", parent = this});
            names.Add(new NamedNumberElectric_R {name="R", parent = this});
            names.Add(new NamedNumberElectric_P {name="P", parent = this});
            names.Add(new NamedNumberElectric_G {name="G", parent = this });
            names.Add(new NamedNumberElectric_Q {name="Q", parent = this });
            names.Add(new NamedNumberElectric_t { name = "t", parent = this });
            names.Add(new NamedNumberElectric_C { name = "C", parent = this });
            names.Add(new NamedNumberElectric_W { name = "W", parent = this });
            names.Add(new NamedNumberElectric_f { name = "f", parent = this });
            names.Add(new NamedNumberElectric_Z { name = "Z", parent = this });
            names.Add(new NamedNumberElectric_L { name = "L", parent = this });

            // Ut and It are separate symbols whose formulas combine t with Tau or omega.
            names.Add(new NamedNumberElectric_Ut { name = "Ut", parent = this });
            names.Add(new NamedNumberElectric_It { name = "It", parent = this });

            // Each Greek symbol is registered twice with the same subclass, once under the Greek
            // letter and once under a Latin spelling.
            names.Add(new NamedNumberElectric_Omega { name = "ω", parent = this });
            names.Add(new NamedNumberElectric_Omega { name = "omega", parent = this });

            names.Add(new NamedNumberElectric_Tau { name = "Τ", parent = this });
            names.Add(new NamedNumberElectric_Tau { name = "Tau", parent = this });

            names.Add(new NamedNumberElectric_lamda { name = "λ", parent = this });
            names.Add(new NamedNumberElectric_lamda { name = "lamda", parent = this });

            names.Add(new NamedNumberElectric_phi { name = "ϕ", parent = this });
            names.Add(new NamedNumberElectric_phi { name = "phi", parent = this });


            // string Equals is ordinal and case-sensitive, and each name was added once, so every
            // field points to the object created above for that symbol.
            U = names.Find(x => x.name.Equals("U"));
            I = names.Find(x => x.name.Equals("I"));
            R = names.Find(x => x.name.Equals("R"));
            P = names.Find(x => x.name.Equals("P"));
            G = names.Find(x => x.name.Equals("G"));
            Q = names.Find(x => x.name.Equals("Q"));
            t = names.Find(x => x.name.Equals("t"));
            C = names.Find(x => x.name.Equals("C"));
            W = names.Find(x => x.name.Equals("W"));
            f = names.Find(x => x.name.Equals("f"));
            Z = names.Find(x => x.name.Equals("Z"));
            L = names.Find(x => x.name.Equals("L"));

            Ut = names.Find(x => x.name.Equals("Ut"));
            It = names.Find(x => x.name.Equals("It"));

            // The formula classes read only the Greek-named entries (omega, Tau, lamda, phi); the
            // Latin-named duplicates are tied to them through alias.
            omega = names.Find(x => x.name.Equals("ω"));
            omega_ = names.Find(x => x.name.Equals("omega"));
            omega_.alias = omega;
            Tau = names.Find(x => x.name.Equals("Τ"));
            Tau_ = names.Find(x => x.name.Equals("Tau"));
            Tau_.alias = Tau;
            lamda = names.Find(x => x.name.Equals("λ"));
            lamda_ = names.Find(x => x.name.Equals("lamda"));
            lamda_.alias = lamda;
            phi = names.Find(x => x.name.Equals("ϕ"));
            phi_ = names.Find(x => x.name.Equals("phi"));
            phi_.alias = phi;


            // names and ask are passed by ref, so GetMfParms may replace either reference. The
            // fields above were assigned before this call and keep pointing at the objects created
            // in this method.
            result = self.GetMfParms(args, ref names, ref ask);
            // A null this.Result() leaves self nil just like a failure, but the returned flag
            // still reflects only GetMfParms.
            if (result && this.Result() != null)
                self.Read(this.Result());
            else
                self.SetNil();


            // The RadMode warning is set whenever Mode.triMode is nonzero, whether or not a
            // trigonometric formula (Tan, Sin, Cos, ArcTan, ArcSin below) was used in this
            // evaluation.
            if (Mode.triMode != 0)
                Warning.message = Warnings.RadMode;
            return result;
        }

        /// <summary>
        /// All fields stay null until Execute assigns them. The formula classes dereference them
        /// without a null check, so GetNumber on these entries only works after Execute has run.
        /// </summary>
        public NamedNumber U = null;
        public NamedNumber I = null;
        public NamedNumber R = null;
        public NamedNumber P = null;
        public NamedNumber G = null;
        public NamedNumber Q = null;
        public NamedNumber t = null;
        public NamedNumber C = null;
        public NamedNumber W = null;
        public NamedNumber f = null;
        public NamedNumber omega = null;
        public NamedNumber omega_ = null;
        public NamedNumber Z = null;
        public NamedNumber Tau = null;
        public NamedNumber Tau_ = null;
        public NamedNumber Ut = null;
        public NamedNumber It = null;
        public NamedNumber lamda = null;
        public NamedNumber lamda_ = null;
        public NamedNumber phi = null;
        public NamedNumber phi_ = null;
        public NamedNumber L = null;
    }
    
    /// <summary>
    /// U tries P/I, R·I, √(R·P), Q/C and √(2W/C) in that order; the first branch whose inputs are
    /// set wins, even if later ones would also apply.
    /// </summary>
    public class NamedNumberElectric_U : NamedNumber
    {
        public override Number GetNumber()
        {
            // A stored Value short-circuits all derivation, so a given or previously derived U is
            // never recomputed.
            if (Value != null) return base.GetNumber();

            // Siblings are read through Value, not GetNumber, so an input only counts if it was
            // given or already stored by an earlier derivation.
            Number PValue = (this.parent as SmartEBasic).P.Value;
            Number IValue = (this.parent as SmartEBasic).I.Value;
            Number RValue = (this.parent as SmartEBasic).R.Value;
            Number CValue = (this.parent as SmartEBasic).C.Value;
            Number QValue = (this.parent as SmartEBasic).Q.Value;
            Number WValue = (this.parent as SmartEBasic).W.Value;

            // Example: P = 12 and I = 2 give U = 6.
            if (IValue != null && PValue != null)   {Number _Value = new Number(); _Value.Slash(PValue, IValue); Value = _Value; }
            else if (RValue != null && IValue != null)
            {
                Number _Value = new Number();
                _Value.Mul(RValue, IValue);
                Value = _Value;
            }
            else if (RValue != null && PValue != null)
            {
                // Sqrt is applied in place to _Value. Example: R = 4 and P = 9 give R·P = 36, so U
                // = 6.
                Number _Value = new Number();
                _Value.Mul(RValue, PValue);
                _Value.Sqrt(_Value);
                Value = _Value;
            }
            else if (CValue != null && QValue != null)
            {
                Number _Value = new Number();
                _Value.Slash(QValue, CValue);
                Value = _Value;
            }
            else if (CValue != null && WValue != null)
            {
                // Example: W = 8 and C = 4 give 2·8 = 16, then 16 / 4 = 4, so U = 2.
                Number _Value = new Number();
                Number _Two = new Number(2);
                _Value.Mul(WValue, _Two);
                _Value.Slash(_Value, CValue);
                _Value.Sqrt(_Value);
                Value = _Value;
            }

            // If no branch applied, Value stays null and the base GetNumber result for an unset
            // Value is returned.
            return base.GetNumber();
        }
    }

    public class NamedNumberElectric_I : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();

            Number PValue = (this.parent as SmartEBasic).P.Value;
            Number UValue = (this.parent as SmartEBasic).U.Value;
            Number RValue = (this.parent as SmartEBasic).R.Value;
            Number QValue = (this.parent as SmartEBasic).Q.Value;
            Number tValue = (this.parent as SmartEBasic).t.Value;

            // Example: P = 12 and U = 6 give I = 2.
            if (UValue != null && PValue != null)   {Number _Value = new Number(); _Value.Slash(PValue, UValue); Value = _Value; }
            else if (UValue != null && RValue != null)
            {
                Number _Value = new Number();
                _Value.Slash(UValue, RValue);
                Value = _Value;
            }
            else if (PValue != null && RValue != null)
            {
                // Example: P = 18 and R = 2 give 9, so I = 3.
                Number _Value = new Number();
                _Value.Slash(PValue, RValue);
                _Value.Sqrt(_Value);
                Value = _Value;
            }
            else if (QValue != null && tValue != null)
            {
                Number _Value = new Number();
                _Value.Slash(QValue, tValue);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// R tries U/I, P/I², U²/P and finally 1/G, so G is only used when none of those pairs is
    /// available.
    /// </summary>
    public class NamedNumberElectric_R : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();

            Number PValue = (this.parent as SmartEBasic).P.Value;
            Number IValue = (this.parent as SmartEBasic).I.Value;
            Number UValue = (this.parent as SmartEBasic).U.Value;
            Number GValue = (this.parent as SmartEBasic).G.Value;

            if (UValue != null && IValue != null)   { Number _Value = new Number(); _Value.Slash(UValue, IValue); Value = _Value; }
            else if (PValue != null && IValue != null)
            {
                // _Value first holds I² and is then replaced by P divided by it. Example: P = 18
                // and I = 3 give 18 / 9 = 2.
                Number _Value = new Number();
                _Value.Mul(IValue, IValue);
                _Value.Slash(PValue, _Value);
                Value = _Value;
            }
            else if (PValue != null && UValue != null)
            {
                Number _Value = new Number();
                _Value.Mul(UValue, UValue);
                _Value.Slash(_Value, PValue);
                Value = _Value;
            }
            else if (GValue != null)
            {
                // Example: G = 0.5 gives R = 1 / 0.5 = 2.
                Number _Value = new Number();
                Number _One = new Number(1);
                _Value.Slash(_One, GValue);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// P tries U·I, I²·R and U²/R in that order. Example: I = 3 and R = 2 reach the second branch
    /// and give 9·2 = 18.
    /// </summary>
    public class NamedNumberElectric_P : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();

            Number UValue = (this.parent as SmartEBasic).U.Value;
            Number IValue = (this.parent as SmartEBasic).I.Value;
            Number RValue = (this.parent as SmartEBasic).R.Value;

            if (IValue != null && UValue != null)   { Number _Value = new Number(); _Value.Mul(UValue, IValue); Value = _Value; }
            else if (IValue != null && RValue != null)
            {
                Number _Value = new Number();
                _Value.Mul(IValue, IValue);
                _Value.Mul(_Value, RValue);
                Value = _Value;
            }
            else if (UValue != null && RValue != null)
            {
                Number _Value = new Number();
                _Value.Mul(UValue, UValue);
                _Value.Slash(_Value, RValue);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// G is derived only from R, as its reciprocal. R's own fallback to 1/G means that setting
    /// either one lets the other be solved.
    /// </summary>
    public class NamedNumberElectric_G : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();

            Number RValue = (this.parent as SmartEBasic).R.Value;

            if (RValue != null) { Number _Value = new Number(); Number _One = new Number(1); _Value.Slash(_One, RValue); Value = _Value; }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// Q is I·t. Example: I = 2 and t = 5 store 10.
    /// </summary>
    public class NamedNumberElectric_Q : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();

            Number IValue = (this.parent as SmartEBasic).I.Value;
            Number tValue = (this.parent as SmartEBasic).t.Value;

            if (IValue != null && tValue != null) { Number _Value = new Number(); _Value.Mul(IValue, tValue); Value = _Value; }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// t is Q/I only; it is not derived from Tau or omega.
    /// </summary>
    public class NamedNumberElectric_t : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();

            Number IValue = (this.parent as SmartEBasic).I.Value;
            Number QValue = (this.parent as SmartEBasic).Q.Value;

            if (IValue != null && QValue != null) { Number _Value = new Number(); _Value.Slash(QValue, IValue); Value = _Value; }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// C tries Q/U, 1/(Z·ω), Tau/R, 1/(R·tan ϕ·ω), 2W/U² and 1/(ω²·L) in that order. Unlike U
    /// through t, the early exit here checks IsValid rather than Value != null.
    /// </summary>
    public class NamedNumberElectric_C : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number UValue = (this.parent as SmartEBasic).U.Value;
            Number QValue = (this.parent as SmartEBasic).Q.Value;
            Number ZValue = (this.parent as SmartEBasic).Z.Value;
            Number omegaValue = (this.parent as SmartEBasic).omega.Value;
            Number RValue = (this.parent as SmartEBasic).R.Value;
            Number TauValue = (this.parent as SmartEBasic).Tau.Value;
            Number phiValue = (this.parent as SmartEBasic).phi.Value;
            Number WValue = (this.parent as SmartEBasic).W.Value;
            Number LValue = (this.parent as SmartEBasic).L.Value;

            if (UValue != null && QValue != null)   { Number _Value = new Number(); _Value.Slash(QValue, UValue); Value = _Value; }
            else if (omegaValue != null && ZValue != null)
            {
                Number _Value = new Number();
                Number _One = new Number(1);
                _Value.Mul(ZValue, omegaValue);
                _Value.Slash(_One, _Value);
                Value = _Value;
            }
            else if (RValue != null && TauValue != null)
            {
                Number _Value = new Number();
                _Value.Slash(TauValue, RValue);
                Value = _Value;
            }
            else if (RValue != null && phiValue != null && omegaValue != null)
            {
                // Tan is applied to phi as stored, with no unit conversion here; the result is
                // then scaled by R and omega before the reciprocal.
                Number _Value = new Number();
                Number _One = new Number(1);
                _Value.Tan(phiValue);
                _Value.Mul(RValue, _Value);
                _Value.Mul(_Value, omegaValue);
                _Value.Slash(_One, _Value);
                Value = _Value; 
            }
            else if(UValue != null && WValue != null)
            {
                // _Two is reused as the accumulator for 2W. Example: W = 8 and U = 2 give 16 / 4 =
                // 4.
                Number _Value = new Number();
                Number _Two = new Number(2);
                _Value.Mul(UValue, UValue);
                _Two.Mul(_Two, WValue);
                _Value.Slash(_Two, _Value);
                Value = _Value;
            }
            else if (LValue != null && omegaValue != null)
            {
                // Sqr squares omega. Example: ω = 10 and L = 0.01 give a product of 1, so C = 1.
                Number _Value = new Number();
                Number _One = new Number(1);
                _Value.Sqr(omegaValue);
                _Value.Mul(_Value, LValue);
                _Value.Slash(_One, _Value);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// W is U²·C/2, the inverse of C's 2W/U² branch and U's √(2W/C) branch. Example: U = 2 and C =
    /// 4 store 8.
    /// </summary>
    public class NamedNumberElectric_W : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number UValue = (this.parent as SmartEBasic).U.Value;
            Number CValue = (this.parent as SmartEBasic).C.Value;
            
            if (UValue != null && CValue != null)   { Number _Value = new Number(); Number _Two = new Number(2);
                _Value.Mul(UValue, UValue);
                _Value.Mul(_Value, CValue);
                _Value.Slash(_Value, _Two);
                Value = _Value; }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// f tries ω/(2π), then BigNumber.c/λ, then 1/(2π√(L·C)); an omega value always takes
    /// precedence over lamda, L and C.
    /// </summary>
    public class NamedNumberElectric_f : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number omegaValue = (this.parent as SmartEBasic).omega.Value;
            Number lamdaValue = (this.parent as SmartEBasic).lamda.Value;
            Number LValue = (this.parent as SmartEBasic).L.Value;
            Number CValue = (this.parent as SmartEBasic).C.Value;

            // Example: ω = 100π gives 100π / 2π = 50.
            if (omegaValue != null)   {Number _Value = new Number(); Number _Num = new Number(BigNumber.PI); Number _Two = new Number(2); _Value.Mul(_Two,_Num); _Value.Slash(omegaValue, _Value); Value = _Value; }
            else if (lamdaValue != null)
            {
                Number _Value = new Number();
                Number _C = new Number(BigNumber.c);
                _Value.Slash(_C, lamdaValue);
                Value = _Value;
            }
            else if (LValue != null && CValue != null)
            {
                // Example: L·C = 1 gives √1 = 1, and multiplying by π and 2 leaves f = 1/(2π),
                // about 0.159.
                Number _Value = new Number();
                Number _One = new Number(1);
                Number _Two = new Number(2);
                _Value.Mul(LValue, CValue);
                _Value.Sqrt(_Value);
                _Value.Mul(_Value, BigNumber.PI);
                _Value.Mul(_Value, _Two);
                _Value.Slash(_One, _Value);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// Shared by the ω and omega entries. It tries 2πf first and otherwise 1/(tan ϕ·R·C).
    /// </summary>
    public class NamedNumberElectric_Omega : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number fValue = (this.parent as SmartEBasic).f.Value;
            Number RValue = (this.parent as SmartEBasic).R.Value;
            Number CValue = (this.parent as SmartEBasic).C.Value;
            Number phiValue = (this.parent as SmartEBasic).phi.Value;
            if (fValue != null)
            {
                Number _Value = new Number();
                Number _Two = new Number(2);
                Number _Pi = new Number(BigNumber.PI);
                _Value.Mul(_Two, _Pi);
                _Value.Mul(_Value, fValue);
                Value = _Value;
            }
            else if (CValue != null && RValue != null && phiValue != null)
            {
                // Example: tan ϕ = 1, R = 2 and C = 0.5 give a product of 1, so ω = 1.
                Number _Value = new Number();
                Number _One = new Number(1);
                _Value.Tan(phiValue);
                _Value.Mul(RValue, _Value);
                _Value.Mul(CValue, _Value);
                _Value.Slash(_One, _Value);
                Value = _Value;
            }
            return base.GetNumber();
        }
    }

    /// <summary>
    /// Z is 1/(C·ω) when both are set, otherwise sin ϕ·U/I; the constant 1 is held in _Now.
    /// </summary>
    public class NamedNumberElectric_Z : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number omegaValue = (this.parent as SmartEBasic).omega.Value;
            Number CValue = (this.parent as SmartEBasic).C.Value;
            Number UValue = (this.parent as SmartEBasic).U.Value;
            Number IValue = (this.parent as SmartEBasic).I.Value;
            Number phiValue = (this.parent as SmartEBasic).phi.Value;

            if (omegaValue != null && CValue != null)   {  Number _Value = new Number(); Number _Now = new Number(1);
                _Value.Mul(CValue, omegaValue);
                _Value.Slash(_Now, _Value);
                Value = _Value; }
            else if (UValue != null && IValue != null && phiValue != null)
            {
                // Example: sin ϕ = 0.5, U = 10 and I = 2 give 0.5·10/2 = 2.5.
                Number _Value = new Number();
                _Value.Sin(phiValue);
                _Value.Mul(_Value, UValue);
                _Value.Slash(_Value, IValue);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// Tau is the product C·R, the inverse of C's Tau/R branch. Example: C = 0.5 and R = 4 store 2.
    /// </summary>
    public class NamedNumberElectric_Tau : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number RValue = (this.parent as SmartEBasic).R.Value;
            Number CValue = (this.parent as SmartEBasic).C.Value;

            if (CValue != null && RValue != null)   {Number _Value = new Number(); _Value.Mul(CValue, RValue); Value = _Value;  }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// Ut uses an exponential form when t, U and Tau are all set, and a cosine form when ω and t
    /// are set. U is required by the first but optional in the cosine forms, which without it store
    /// the bare cosine factor.
    /// </summary>
    public class NamedNumberElectric_Ut : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number tValue = (this.parent as SmartEBasic).t.Value;
            Number TauValue = (this.parent as SmartEBasic).Tau.Value;
            Number UValue = (this.parent as SmartEBasic).U.Value;
            Number omegaValue = (this.parent as SmartEBasic).omega.Value;
            Number phiValue = (this.parent as SmartEBasic).phi.Value;

            if (tValue != null && UValue != null && TauValue != null)   
            {
                Number _Value = new Number();
                Number _One = new Number(1);
                // _Zero is the minuend, so the following Sub negates t/Tau and gives the exponent
                // −t/Tau.
                Number _Zero = new Number();
                Number _e = new Number(BigNumber.e);
                _Value.Slash(tValue, TauValue);
                _Value.Sub(_Zero, _Value);
                // Power raises BigNumber.e to −t/Tau. Example: t = Tau gives about 0.368, so 1
                // minus it is about 0.632, and U = 10 gives about 6.32.
                _Value.Power(_e, _Value);
                _Value.Sub(_One, _Value);
                _Value.Mul(_Value, UValue);
                Value = _Value;
            }
            else if(omegaValue != null && tValue != null && phiValue != null)
            {
                Number _Value = new Number();
                _Value.Mul(omegaValue, tValue);
                _Value.Add(_Value, phiValue);
                _Value.Cos(_Value);
                if (UValue != null) _Value.Mul(_Value, UValue);
                Value = _Value;
            }
            else if (omegaValue != null && tValue != null)
            {
                Number _Value = new Number();
                _Value.Mul(omegaValue, tValue);
                _Value.Cos(_Value);
                if (UValue != null) _Value.Mul(_Value, UValue);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// It is I·e^(−t/Tau): the same exponent as Ut but without the subtraction from 1. Example: t =
    /// Tau and I = 2 store about 0.736. There is no cosine form.
    /// </summary>
    public class NamedNumberElectric_It : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number tValue = (this.parent as SmartEBasic).t.Value;
            Number TauValue = (this.parent as SmartEBasic).Tau.Value;
            Number IValue = (this.parent as SmartEBasic).I.Value;
            if (tValue != null && IValue != null && TauValue != null)
            {
                Number _Value = new Number();
                Number _One = new Number(1);
                Number _Zero = new Number();
                Number _e = new Number(BigNumber.e);
                _Value.Slash(tValue, TauValue);
                _Value.Sub(_Zero, _Value);
                _Value.Power(_e, _Value);
                _Value.Mul(_Value, IValue);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// λ is BigNumber.c divided by f, the inverse of f's c/λ branch; only f is consulted.
    /// </summary>
    public class NamedNumberElectric_lamda : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number fValue = (this.parent as SmartEBasic).f.Value;
            if (fValue != null)
            {
                Number _Value = new Number();
                Number _C = new Number(BigNumber.c);
                _Value.Slash(_C, fValue);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// ϕ is arctan(1/(R·C·ω)) when those three are set, otherwise arcsin(Z·I/U).
    /// </summary>
    public class NamedNumberElectric_phi : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number omegaValue = (this.parent as SmartEBasic).omega.Value;
            Number RValue = (this.parent as SmartEBasic).R.Value;
            Number CValue = (this.parent as SmartEBasic).C.Value;
            Number ZValue = (this.parent as SmartEBasic).Z.Value;
            Number IValue = (this.parent as SmartEBasic).I.Value;
            Number UValue = (this.parent as SmartEBasic).U.Value;

            if (RValue != null && CValue != null && omegaValue != null)
            {
                Number _Value = new Number();
                Number _One = new Number(1);
                // Example: R = 1, C = 1 and ω = 1 give arctan 1, which is π/4 when angles are in
                // radians.
                _Value.Mul(RValue, CValue);
                _Value.Mul(_Value, omegaValue);
                _Value.Slash(_One, _Value);
                _Value.ArcTan(_Value);
                Value = _Value;
            }
            else if (ZValue != null && IValue != null && UValue != null)
            {
                // Z·I/U is passed to ArcSin, the inverse of Z's sin ϕ·U/I branch; a ratio outside
                // −1 to 1 has no real arcsine.
                Number _Value = new Number();
                _Value.Mul(ZValue, IValue);
                _Value.Slash(_Value, UValue);
                _Value.ArcSin(_Value);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }

    /// <summary>
    /// L is 1/(ω²·C), mirroring C's 1/(ω²·L) branch. Example: ω = 10 and C = 0.01 store 1.
    /// </summary>
    public class NamedNumberElectric_L : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid) return base.GetNumber();

            Number omegaValue = (this.parent as SmartEBasic).omega.Value;
            Number CValue = (this.parent as SmartEBasic).C.Value;

            if (CValue != null && omegaValue != null)
            {
                Number _Value = new Number();
                Number _One = new Number(1);
                _Value.Sqr(omegaValue);
                _Value.Mul(_Value, CValue);
                _Value.Slash(_One, _Value);
                Value = _Value;
            }

            return base.GetNumber();
        }
    }
}
