/*
 * Supplies functions for an expression library. Rounder snaps a number to a multiple, rounding up,
 * down or to nearest, then adds a fixed adjustment. Period turns accounting period numbers into
 * dates from the company start month, and reads or sums nominal ledger period fields that it finds
 * by building field names at run time. Prices works out a price-list price from cost, sales price
 * and a pricing method, converting through ForeignCurrency and rounding through a Rounder that the
 * caller makes first with CreateRounder. Registration makes sure this assembly is listed in
 * ExpressionLibraryRegistry and drops stale entries.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Sage.Intergration.SagePay.Payments;
using GaldaVel.SData.Expressions;

namespace Sage.Expressions.Line50
{
    #region Rounder
    
    [FunctionLibrary(FunctionLibraryOptions.None)]
    [ComVisible(false)] 
    public class Rounder
    {

        [ComVisible(false)]
        public enum eDirection
        {
            Up = 0,
            Nearest = 1,
            Down = 2,
        };

        [ComVisible(false)]
        public enum eMethod
        {
            DecimalPlaces = 0,
            MultipleOf = 1,
        }

        /// <summary>
        /// Chooses the ceiling, nearest or floor branch in Round; any value other than Up or
        /// Nearest takes the floor branch.
        /// </summary>
        eDirection _direction;

        /// <summary>
        /// The step that results are snapped to; a value at or below 5e-323, zero or negative
        /// included, turns Round into a pass-through.
        /// </summary>
        double _multipleOf;

        /// <summary>
        /// Added after snapping, so a result is a multiple of _multipleOf plus this offset rather
        /// than a plain multiple.
        /// </summary>
        double _adjustment;

        /// <summary>
        /// The direction integer is cast without a range check, so 0 is Up, 1 is Nearest and any
        /// other number behaves as Down in Round.
        /// </summary>
        public static Rounder CreateRounder(int method, int direction, double multipleOf, double adjustment)
        {
            Rounder r = new Rounder();
            r._direction = (eDirection)direction;
            r._multipleOf = multipleOf;
            r._adjustment = adjustment;
            return r;
        }
        
        public double Round(double dfValue)
        {
            // We MUST maintain our precision here, so do not try doing this with doubles...
            // You shouldn't really be calling this with a zero multiple...
            const double c_dflimit = 5e-323;
            // Returns the input untouched in this case, without the adjustment, so it also avoids
            // dividing by zero.
            if (_multipleOf <= c_dflimit)
                return dfValue;

            // Turns the value into a count of multiples, e.g. 12.34 / 0.05 = 246.8.
            // Convert.ToDecimal throws OverflowException if the quotient is NaN, infinite or
            // outside the decimal range.
            decimal dValue = Convert.ToDecimal(dfValue / _multipleOf);

            switch (_direction) 
            {
                case eDirection.Up:
                    // 246.8 goes up to 247, giving 247 × 0.05 = 12.35 plus the adjustment.
                    return _adjustment + _multipleOf * Convert.ToDouble(Math.Ceiling(dValue));
                case eDirection.Nearest:
                    // Adds a half, then takes the floor, so exact halves go toward positive
                    // infinity: 246.5 gives 247, and -2.5 gives -2.
                    return _adjustment + _multipleOf * Convert.ToDouble(Math.Floor(dValue + 0.5m));
                default:
                    // Floor goes toward negative infinity, so 246.8 gives 12.30, while -246.8
                    // multiples gives -247 multiples.
                    return _adjustment + _multipleOf * Convert.ToDouble(Math.Floor(dValue));
            }
        }
    }
    
    #endregion
    #region Period
    
    [FunctionLibrary(FunctionLibraryOptions.None)]
    [ComVisible(false)] 
    public class Period
    {
        //Retrieves the date for a given period in the current year.
        [RequiredField("COMPANY.START_MONTH")]
        [RequiredField("COMPANY.FINANCIAL_YEAR")]
        public System.DateTime DateFromPeriod(IExpressionEnvironment env, int Period)
        {
            //Get start date based on the year
            DateTime StartDate = new DateTime(

                Convert.ToInt32(env.Fields["COMPANY.FINANCIAL_YEAR"].Value),
                
                Convert.ToInt32(env.Fields["COMPANY.START_MONTH"].Value),
                1);

            // The date starts on day 1 of the start month in the financial year. Each period after
            // the first adds one month, so with start month 4, period 3 falls in month 6 and
            // period 12 falls in month 3 of the next calendar year. new DateTime throws if the
            // stored year or month is out of range.
            if (Period > 0 && Period < 13)
            {
                StartDate = StartDate.AddMonths(Period - 1);
                return StartDate;
            }
            throw new ArgumentOutOfRangeException("Period must be between 1 and 12");
        }

        //Retrieves the date for a given period and year.
        //DateTime(1980,1,1) is returned with a period of 0.
        //DateTime(2099,12,31) is returned with a period of 13.
        [RequiredField("COMPANY.START_MONTH")]
        public System.DateTime DateFromPeriod(IExpressionEnvironment env, int Period, int Year, bool MonthEnd)
        {
            //Get start date based on the year
            DateTime StartDate = new DateTime(Year,
                Convert.ToInt32(env.Fields["COMPANY.START_MONTH"].Value),
                1);

            // Same mapping as the two-argument overload, but the year comes from the caller and
            // not from COMPANY.FINANCIAL_YEAR.
            if (Period > 0 && Period < 13)
            {
                StartDate = StartDate.AddMonths(Period - 1);

                // Going to the first of the next month and stepping back one day gives the last
                // day of the period's month, so month length and leap years need no special case.
                if (MonthEnd)
                {
                    StartDate = StartDate.AddMonths(1);
                    StartDate = StartDate.AddDays(-1.0);
                }

                return StartDate;
            }
            // The period 0 and period 13 sentinels ignore both Year and MonthEnd.
            if (Period == 0) return new DateTime(1980, 1, 1);
            if (Period == 13) return new DateTime(2099, 12, 31);

            throw new ArgumentOutOfRangeException("Period must be between 0 and 13");

        }

        [RequiredField("COMPANY.START_MONTH")]
        public System.DateTime DateFromPeriod(IExpressionEnvironment env, int Period, int Year)
        {
            // Always returns the first day of the period's month.
            return DateFromPeriod (env, Period, Year, false);
        }

        //Retrieves Values from NOMINAL_LEDGER fields
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH10")]
        [NumericalSchemaDetails(2)]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH4")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH11")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH9")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH8")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH2")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH3")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH4")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH5")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH12")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH3")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH5")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH6")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH7")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH8")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH1")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH6")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH7")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH8")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH9")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH10")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH11")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH12")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH6")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_FUTURE")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH1")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH2")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH3")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH5")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH9")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH12")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH11")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH1")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_BF")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH2")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH4")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH10")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH7")]
        public double PeriodAggregate(IExpressionEnvironment env, string Prefix, int From, int To)
        {

            // Starts at zero, so a range that reads no fields (From greater than To, with no b/f
            // or future field) returns 0.
            double dfCumulative = 0;

            // Period 0 stands for the brought-forward balance and is never read as a numbered
            // field.
            if (From == 0)
            {
                string bf_field = "";

                //Don't include b/f if we're in a prefix of BUDGET or PRIOR_YR 
                if (!Prefix.Contains("PRIOR_YR_MTH") && !Prefix.Contains("BUDGET_MTH"))
                {
                    // A prefix such as "NOMINAL_LEDGER.BALANCE_MTH" becomes
                    // "NOMINAL_LEDGER.BALANCE_BF". Replace changes every "_MTH" in the prefix, not
                    // only the one at the end. Any other prefix just gets "_BF" appended.
                    if (Prefix.EndsWith("_MTH"))
                    {
                        bf_field = Prefix;
                        bf_field = bf_field.Replace("_MTH", "_BF");
                    }
                    else bf_field = Prefix + "_BF";

                    dfCumulative += Convert.ToDouble(env.Fields[bf_field].Value);
                }

                // From moves on to 1 even when the b/f field was skipped for budget or prior-year
                // prefixes, so no field ending in 0 is ever looked up.
                From++;
            }

            // Period 13 stands for the future balance, built from the prefix the same way as the
            // b/f name.
            if (To == 13)
            {

                string future_field = "";
                //Don't include futures if we're in a prefix of BUDGET or PRIOR_YR 
                if (!Prefix.Contains("PRIOR_YR_MTH") && !Prefix.Contains("BUDGET_MTH"))
                {
                    if (Prefix.EndsWith("_MTH"))
                    {
                        future_field = Prefix;
                        future_field = future_field.Replace("_MTH", "_FUTURE");
                    }
                    else future_field = Prefix + "_FUTURE";

                    dfCumulative += Convert.ToDouble(env.Fields[future_field].Value);
                }
                // Pulling To back to 12 keeps the loop from asking for a field ending in 13.
                To--;
            }

            // The range is inclusive at both ends. From 0 to 13 with prefix
            // "NOMINAL_LEDGER.BALANCE_MTH" sums BALANCE_BF, BALANCE_MTH1 to BALANCE_MTH12 and
            // BALANCE_FUTURE. With a BUDGET_MTH prefix it sums only months 1 to 12.
            for (int i = From; i <= To; i++)
            {
                // The period number is appended with no separator, e.g. prefix
                // "NOMINAL_LEDGER.BUDGET_MTH" and i = 4 give "NOMINAL_LEDGER.BUDGET_MTH4".
                String rq_field = Prefix + i.ToString();

                dfCumulative += Convert.ToDouble(env.Fields[rq_field].Value);

            }

            return dfCumulative;
        }

        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH3")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH4")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH10")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH7")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH6")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH7")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH8")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH9")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH9")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH8")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH11")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH11")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH12")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH1")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH12")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH1")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH2")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH3")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH5")]
        [NumericalSchemaDetails(2)]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH4")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH6")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH8")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH5")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH9")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH10")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH4")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH3")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH2")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH11")]
        [RequiredField("NOMINAL_LEDGER.PRIOR_YR_MTH12")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH1")]
        [RequiredField("NOMINAL_LEDGER.BUDGET_MTH2")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH6")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH5")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH10")]
        [RequiredField("NOMINAL_LEDGER.BALANCE_MTH7")]
        public double PeriodValue(IExpressionEnvironment env, string Prefix, int PeriodID)
        {
            // A single field read with none of PeriodAggregate's special handling, so PeriodID 0
            // or 13 asks for fields ending in 0 or 13 rather than the b/f or future fields.
            String sField = Prefix + PeriodID.ToString();
            return Convert.ToDouble(env.Fields[sField].Value);
        }
    }
    #endregion
    #region Prices
    /// <summary>
    /// The pricing functions take the method as a plain int, which is cast to PricingMethod, so
    /// these numbers must stay in step with callers.
    /// </summary>
    [FunctionLibrary(FunctionLibraryOptions.None)]
    [ComVisible(false)]
    public class Prices
    {
        [ComVisible(false)]
        public enum PricingMethod
        {
            PL_FIXED = 0,
            PL_STANDARD = 1,
            PL_DECPERCENT = 2,
            PL_DECVALUE = 3,
            PL_MARKUPCOST = 4,
            PL_MARKUPVALUE = 5,
            PL_MARKUPSALES = 6,
            PL_MAX = 7
        }

        #region Pricings

        /// <summary>
        /// Only PL_FIXED skips the Rounder. It uses Math.Round to iDP places instead, which by
        /// default rounds exact midpoints to the even digit. Every other type, unknown ones
        /// included, goes through rounder.Round, so a null rounder throws NullReferenceException
        /// for those types.
        /// </summary>
        [ComVisible(false)]
        private double GetPrice(int iType, double value, double Cost, double Sales, int iDP, Rounder rounder)
        {
            if (iType != (int)PricingMethod.PL_FIXED)
                return rounder.Round(GetPriceUnrounded((PricingMethod)iType, value, Cost, Sales, iDP));
            else
                return Math.Round(GetPriceUnrounded((PricingMethod)iType, value, Cost, Sales, iDP), iDP); // no need for rounding on fixed
        }


        /// <summary>
        /// Value means a fixed price, a percentage or an amount, depending on the method. Examples
        /// with Cost 10 and Sales 20: DECPERCENT with Value 10 gives 18; DECVALUE with Value 25
        /// gives -5, which is clamped to 0; MARKUPCOST with Value 25 gives 12.5; MARKUPVALUE with
        /// Value 3 gives 13; MARKUPSALES with Value 10 gives 22.
        /// </summary>
        [ComVisible(false)]
        private double GetPriceUnrounded(PricingMethod iType, double Value, double Cost, double Sales, int DP)
        {
            switch (iType)
            {
                case PricingMethod.PL_FIXED:
                    return Value;
                case PricingMethod.PL_STANDARD:
                    return Sales;
                case PricingMethod.PL_DECPERCENT:
                    return Sales * (1.0 - Value / 100.0);
                case PricingMethod.PL_DECVALUE:
                    double localVal = Sales - Value;
                    if (localVal < 0.0)
                        localVal = 0.0;
                    return localVal;
                case PricingMethod.PL_MARKUPCOST:
                    return Cost * (1.0 + Value / 100.0);
                case PricingMethod.PL_MARKUPVALUE:
                    return Cost + Value;
                case PricingMethod.PL_MARKUPSALES:
                    return Sales * (1.0 + Value / 100.0);
                // PL_MAX and any undefined number fall back to returning Value unchanged, the same
                // as PL_FIXED.
                default:
                    return Value;
            }
        }
        #endregion

        public double CalculateCustomerListPrice(int iType, double value, double ExchangeRate, double PurchasePrice,
            double SalesPrice, bool bHasStaticPrices, double StaticPrice, int iDP, bool ConvertCurrency, Rounder rounder)
        {
            const double tolerance = 5e-7; // less than one millionth - rounder precision is 7 dp
            // A zero, negative or tiny rate is treated as 1, so the price is not scaled. The 1.0F
            // literal is exactly 1 once widened to double.
            if (ExchangeRate < tolerance)
                ExchangeRate = 1.0F;

            // This result already comes from cost and sales converted with ExchangeRate inside
            // CalculatePrice.
            double pricebase = CalculatePrice(iType, value, ExchangeRate, PurchasePrice, SalesPrice, bHasStaticPrices, StaticPrice, iDP, rounder);
            if (ConvertCurrency)
            {
                // When requested, pricebase goes through BaseToForeign again with the same rate
                // and is rounded to iDP places. Otherwise it is returned exactly as CalculatePrice
                // gave it.
                return Math.Round(ForeignCurrency.BaseToForeign(ExchangeRate, pricebase), iDP);
            }

            return pricebase;
        }

        //Get the price for a Line50 Sales price list
        public double CalculatePrice(int iType, double dfValue, double dfExchangeRate, double dfPurchasePrice, double dfSalesPrice, bool bHasStaticPrices, double StaticPrice, int iDP,  Rounder rounder)
        {
            const double tolerance = 5e-7; // less than one millionth - rounder precision is 7 dp
            if (dfExchangeRate < tolerance)
                dfExchangeRate = 1.0F;

            // Purchase and sales prices are each multiplied by the rate and rounded to iDP places
            // before the pricing method sees them. dfValue is passed through without conversion.
            if (!bHasStaticPrices)
            {
                // rounding should be based on foreign, not base currency, so there may be a discrepancy between base and foreign validation.
                // it's too late now to change this because reports depend on validation. displayed foreign values have a rounding adjustment as per ForeignCurrency.BaseToForeign

                return GetPrice(iType, dfValue, Math.Round(ForeignCurrency.BaseToForeign(dfExchangeRate, dfPurchasePrice), iDP),
                                         Math.Round(ForeignCurrency.BaseToForeign(dfExchangeRate, dfSalesPrice), iDP), iDP, rounder);
            }
            else
            {
                // Static prices skip the pricing method, the currency conversion and all rounding.
                return StaticPrice;
            }
        }
    }
    #endregion
    
    #region Currency Functions
    // Functions to convert forward and backwards between currencies
    [FunctionLibrary(FunctionLibraryOptions.None)]
    [ComVisible(false)]
    public class ForeignCurrency
    {
        /// <summary>
        /// Multiplies by the rate, e.g. rate 1.2 turns 100 into 120. A rate below 5e-7, zero or
        /// negative included, leaves the value unchanged.
        /// </summary>
        public static double BaseToForeign(double Rate, double BaseValue)
        {
            const double tolerance = 5e-7; // less than one millionth - rounder precision is 7 dp
            if (Rate < tolerance)
                return BaseValue;

            return BaseValue * Rate;
        }
        
        /// <summary>
        /// The inverse of BaseToForeign: rate 1.2 turns 120 back into 100. The same tolerance check
        /// keeps a zero rate from dividing by zero.
        /// </summary>
        public static double ForeignToBase(double Rate, double ForeignValue)
        {
            const double tolerance = 5e-7; // less than one millionth - rounder precision is 7 dp
            if (Rate < tolerance)
                return ForeignValue;

            return ForeignValue / Rate;
        }
    }
    #endregion

    [ComVisible(true)]
    [Guid("43C73ACA-0F71-4705-9626-50E89467C335")]  // Guid of Line50 Expression Library
    public class Registration : IExpressionRegistration
    {
        /// <summary>
        /// Always returns true in the shown code; failures show up only as exceptions thrown by the
        /// registry calls.
        /// </summary>
        [ComVisible(true)]
        public bool Register()
        {
            // ExpressionLibraryRegistry needs to know where to find the library
            // we are defining. It has no other way of knowing...

            ExpressionLibraryRegistry rm = ExpressionLibraryRegistry.Current;
            // An entry is marked for removal if its type could not be resolved, or if it has this
            // DLL's file name but a type from a different assembly. An entry whose type comes from
            // this assembly means registration is already in place.
            ICollection<RegisteredExpressionLibrary> libraries = rm.Registered;
            bool isRegistCorrect = false;
            List<string> unregList = new List<string>();
            foreach (RegisteredExpressionLibrary e in libraries)
            {
                if (e.Type == null || ((System.IO.Path.GetFileName(e.Filename).CompareTo("Sage.Expressions.Line50.dll") == 0) && e.Type.Assembly != typeof(Registration).Assembly))
                {
                    // Need to unregister
                    unregList.Add(e.Filename);
                }
                else if (e.Type.Assembly == typeof(Registration).Assembly)
                    // Also, don't register twice
                    isRegistCorrect = true;
            }
            // Need to loop a second time, rather than unregister the first time
            // because otherwise we may update libraries, 
            // so the foreach will throw an InvalidOperationException
            foreach (string s in unregList)
            {
                // Removal is by file name, and it finishes before any new registration below.
                rm.Unregister(s);
            }

            if (!isRegistCorrect)
            {
                // Registers by the loaded assembly's full path on disk, and only when no entry
                // from this assembly was found, so repeated calls do not add duplicates.
                rm.Register(typeof(Registration).Assembly.Location);
            }

            return true;
        }
    }
}
