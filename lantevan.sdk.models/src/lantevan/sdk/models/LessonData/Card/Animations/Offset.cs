namespace lantevan.sdk.models.LessonData.Card.Animations
{
    using System;
    using System.ComponentModel;
    using System.Windows;

    /// <summary>
    /// Offset
    /// </summary>
    [TypeConverter(typeof(OffsetTypeConverter))]
    public class Offset
    {
        #region Private Constant Fields

        /// <summary>
        /// Position codes are matched as exact strings in ConvertToOffsetFactor. Any other text,
        /// including surrounding spaces, matches none of them.
        /// </summary>
        private const string TOP = "0";
        private const string LEFT = "1";
        private const string TOP_LEFT = "2";
        private const string BOTTOM = "3";
        private const string BOTTOM_LEFT = "4";
        private const string RIGHT = "5";
        private const string TOP_RIGHT = "6";
        private const string BOTTOM_RIGHT = "7";

        #endregion Private Constant Fields

        #region Internal Fields

        /// <summary>
        /// The empty offset.
        /// </summary>
        internal static Offset Empty = new Offset();

        #endregion Internal Fields

        #region Private Fields

        /// <summary>
        /// This is 0 or 1 when built from a position code. GetCalculatedOffset multiplies it by
        /// half the element's size on the target axis.
        /// </summary>
        private double offsetFactor;
        private double offsetValue;
        /// <summary>
        /// This is the axis the offset applies to. GetCalculatedOffset returns 0 for any other
        /// axis.
        /// </summary>
        private OffsetTarget offsetTarget;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets or sets Offset factor.
        /// </summary>
        public double OffsetFactor
        {
            get
            {
                return this.offsetFactor;
            }

            set
            {
                this.offsetFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets Offset value.
        /// </summary>
        public double OffsetValue
        {
            get
            {
                return this.offsetValue;
            }

            set
            {
                this.offsetValue = value;
            }
        }

        #endregion Public Properties

        #region Internal Properties

        /// <summary>
        /// Gets or sets target of the offset.
        /// </summary>
        internal OffsetTarget Target
        {
            get
            {
                return this.offsetTarget;
            }

            set
            {
                this.offsetTarget = value;
            }
        }

        #endregion Internal Properties

        #region Public Methods

        /// <summary>
        /// Converts the passed String to Translation Object.
        /// </summary>
        /// <param name="translation">Translation as String.</param>
        /// <returns>Translation object created from the passed translation.</returns>
        public static Offset ConvertToOffsetFactor(string translation)
        {
            // Factor 0 keeps the element where it is, and factor 1 shifts it back by half its
            // size. Unknown codes fall through to the null return.
            switch (translation)
            {
                case TOP:
                    return new Offset() { OffsetFactor = 0, Target = OffsetTarget.Y };

                case LEFT:
                    return new Offset() { OffsetFactor = 0, Target = OffsetTarget.X };

                case TOP_LEFT:
                    return new Offset() { OffsetFactor = 0, Target = OffsetTarget.XY };

                case BOTTOM:
                    return new Offset() { OffsetFactor = 1, Target = OffsetTarget.Y };

                case BOTTOM_LEFT:
                    return new Offset() { OffsetFactor = 1, Target = OffsetTarget.Y };

                case RIGHT:
                    return new Offset() { OffsetFactor = 1, Target = OffsetTarget.X };

                case TOP_RIGHT:
                    return new Offset() { OffsetFactor = 1, Target = OffsetTarget.X };

                case BOTTOM_RIGHT:
                    return new Offset() { OffsetFactor = 1, Target = OffsetTarget.XY };
            }

            // Callers get null, not Empty, for an unrecognised code.
            return null;
        }

        #endregion Public Methods

        #region Internal Methods

        /// <summary>
        /// Creates the Offset factor using passed Element and target.
        /// </summary>
        /// <param name="element">Element to be offset.</param>
        /// <param name="target">Offset target to offset the element in specific direction.</param>
        /// <returns>The Offset factor of the element.</returns>
        internal double GetCalculatedOffset(FrameworkElement element, OffsetTarget target)
        {
            double offset = 0;
            // A request for an axis other than the stored target always yields 0.
            if (target == offsetTarget)
            {
                // An element that has not been measured reports a zero size. Measuring it against
                // 15x15 gives the size branches below something to work with.
                if (element.DesiredSize == new Size())
                {
                    element.Measure(new Size() { Width = 15, Height = 15 });
                }

                // If the element still has zero size and no factor, half the value is returned
                // with a positive sign. For example, OffsetValue 10 gives 5.
                if ((element.DesiredSize == new Size()) && (OffsetFactor == 0))
                {
                    offset = 0.5 * OffsetValue;
                }
                else if (offsetTarget == OffsetTarget.X)
                {
                    // For example, width 100, factor 1 and value 10 give -(50 * 1) - 5 = -55.
                    offset = -((CommonLibrary.GetDesiredSizeOf(element).Width / 2) * (OffsetFactor)) - (OffsetValue / 2);
                }
                else if (offsetTarget == OffsetTarget.Y)
                {
                    // For example, height 40, factor 1 and value 0 give -20.
                    offset = -((element.DesiredSize.Height / 2) * (OffsetFactor)) - (OffsetValue / 2);
                }
            }

            return offset;
        }

        /// <summary>
        /// Creates the Offset object using passed offsetValue.
        /// </summary>
        /// <param name="offsetValue">Offset value as Double or String.</param>
        /// <returns>The Offset object created from the passed offsetValue.</returns>
        internal static Offset Create(object offsetValue)
        {
            // The checks run in this order, so an Offset is returned as the same instance.
            if (offsetValue is Offset)
            {
                return (Offset)offsetValue;
            }

            // A plain number becomes a value-only offset with factor 0 and no position code.
            if (offsetValue is Double)
            {
                return new Offset() { OffsetFactor = 0.0, OffsetValue = (double)offsetValue };
            }

            if (offsetValue is String)
            {
                double value;

                // This parses with the current culture. For example, "12.5" becomes OffsetValue
                // 12.5 with factor 0.
                bool converted = Double.TryParse((string)offsetValue, out value);
                if (converted)
                {
                    return new Offset() { OffsetFactor = 0.0, OffsetValue = value };
                }

                // Only text that does not parse as a number reaches the position codes.
                return Offset.ConvertToOffsetFactor(offsetValue.ToString());
            }
            // Null input and any other type both end here.
            return null;
        }

        #endregion Internal Methods

        #region Public Overrided Methods

        /// <summary>
        /// Gets the string representation of class.
        /// </summary>
        /// <returns>String containing details of the class.</returns>
        public override string ToString()
        {
            // Target is printed here, but equality and hashing ignore it.
            return String.Format("OffsetValue:{0} OffsetFactor:{1} OffsetTarget:{2}", this.OffsetValue, this.OffsetFactor, this.offsetTarget);
        }

        #endregion Public Overrided Methods

        #region Public Methods

        /// <summary>
        /// Check equality of the passed Offset with another Offset.
        /// </summary>
        /// <param name="other">The Offset object to be compared with the current Offset.</param>
        /// <returns>True, if both the objects are equal. Otherwise, False.</returns>
        public bool Equals(Offset other)
        {
            // The exact type must match, so an instance of a derived type never equals an Offset.
            if (ReferenceEquals(other, null) || typeof(Offset).Equals(other.GetType()) == false)
                return false;

            return this.IsEqual((Offset)other);
        }

        /// <summary>
        /// Helper method for Equals
        /// </summary>
        /// <param name="obj">The Offset object to be compared with the current Offset.</param>
        /// <returns>True, if both the objects are equal. Otherwise, False.</returns>
        private bool IsEqual(Offset obj)
        {
            // Only value and factor are compared. Two offsets that differ only in Target are
            // equal.
            return this.OffsetValue.Equals(obj.OffsetValue) && this.OffsetFactor.Equals(obj.OffsetFactor);
        }

        #region IEqualityComparer<Offset> Members

        /// <summary>
        /// Overloaded method. Checks Equals using method implemented from IEqualityComparer.
        /// </summary>
        /// <param name="x">The Offset object to be compared with the other Offset object(y).</param>
        /// <param name="y">The Offset object to be compared with the other Offset object(x).</param>
        /// <returns>True, if both the objects are equal. Otherwise, False.</returns>
        public bool Equals(Offset x, Offset y)
        {
            if (typeof(Offset).Equals(x.GetType()) == false)
                return false;

            return x.IsEqual((Offset)y);
        }

        /// <summary>
        /// Generates Hashcode for the class
        /// </summary>
        /// <param name="obj">Object of Offset class</param>
        /// <returns>Generated hashcode</returns>
        public int GetHashCode(Offset obj)
        {
            var ret = obj.InternalGetHashCode();
            return ret;
        }

        /// <summary>
        /// Unique hashcode of Offset object.
        /// </summary>
        /// <returns>The hashcode of the Offset object</returns>
        private int InternalGetHashCode()
        {
            // The hash uses the same two fields as IsEqual, which keeps equal offsets hashing
            // alike.
            return HashCodeHelper.CombineHashCodes(this.offsetFactor, this.offsetValue);
        }

        #endregion IEqualityComparer<Offset> Members

        #region Operator Overload

        /// <summary>
        /// Verifies equality of Offset object with another Offset object using == equals and returns true if matches.
        /// </summary>
        /// <param name="obj">Takes Offset object as an input</param>
        /// <param name="other">Takes Offset object as another input</param>
        /// <returns>True if obj matches with other. Otherwise, false.</returns>
        public static bool operator ==(Offset obj, Offset other)
        {
            // Two nulls are equal, and a null is never equal to a non-null Offset.
            if (ReferenceEquals(obj, null) || ReferenceEquals(other, null))
                return ReferenceEquals(obj, other);

            return obj.IsEqual(other);
        }

        /// <summary>
        /// Verifies ineqality of Offset object with another Offset object using != equals and returns false if matches.
        /// </summary>
        /// <param name="obj">Takes Offset object as an input</param>
        /// <param name="other">Takes Offset object as another input</param>
        /// <returns>False if obj matches with other. Otherwise, true.</returns>
        public static bool operator !=(Offset obj, Offset other)
        {
            // This mirrors the null handling of operator ==.
            if (ReferenceEquals(obj, null) || ReferenceEquals(other, null))
                return !ReferenceEquals(obj, other);

            return !obj.IsEqual(other);
        }

        #endregion Operator Overload

        #endregion Public Methods
    }
}
