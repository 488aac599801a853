/*
 * Derives a product's prices and gross profit from any one of these inputs: gross profit amount,
 * price excluding tax, price including tax, or gross profit percentage, together with cost and tax
 * rate. Gross profit percentage is measured against the price excluding tax, not against cost.
 * Each method returns a CalculationType. On an exception such as division by zero, the price and
 * profit fields are returned as zero instead of throwing.
 */
namespace BelraBex
{
    public class ProductCalculationType
    {
        /// <summary>
        /// Result of one calculation; amounts are in the same unit as the cost price passed in.
        /// </summary>
        public struct CalculationType
        {
            public decimal mPriceIncl;
            public decimal mPriceExcl;
            public decimal mGpPercentage;
            public decimal mGpAmount;
            public decimal mCostPrice;
        }

        public static CalculationType CalculateAmountsFromGpAmount(decimal pGpAmount, decimal pCostPrice, decimal pTaxPercentage, bool pIsTaxable)
        {
            CalculationType calculation = new CalculationType();

            try
            {
                calculation.mGpAmount = pGpAmount;
                // Example: cost 10, GP 5, tax 15 percent, taxable: excl 15, incl 17.25, GP
                // percentage 33.33.
                calculation.mPriceExcl = pCostPrice + pGpAmount;
                if (pIsTaxable)
                {
                    calculation.mPriceIncl = calculation.mPriceExcl * (1 + (pTaxPercentage / 100));
                }
                else calculation.mPriceIncl = calculation.mPriceExcl;
                // A zero excl price makes this divide by zero. The catch then zeroes all outputs.
                calculation.mGpPercentage = (pGpAmount / calculation.mPriceExcl) * 100;
            }
            catch
            {
                calculation.mGpAmount = 0;
                calculation.mGpPercentage = 0;
                calculation.mPriceExcl = 0;
                calculation.mPriceIncl = 0;
            }
            return calculation;
        }

        public static CalculationType CalculateAmountsFromPriceExcl(decimal pPriceExcl, decimal pCostPrice, decimal pTaxPercentage, bool pIsTaxable)
        {
            CalculationType calculation = new CalculationType();
            try
            {
                calculation.mPriceExcl = pPriceExcl;
                if (pIsTaxable)
                {
                    calculation.mPriceIncl = calculation.mPriceExcl * (1 + (pTaxPercentage / 100));
                }
                else calculation.mPriceIncl = calculation.mPriceExcl;
                calculation.mGpAmount = calculation.mPriceExcl - pCostPrice;
                // Example: excl 20 and cost 15 give GP 5 and 25 percent; at 15 percent tax, incl
                // is 23. A zero excl price throws here, and the catch zeroes the outputs.
                calculation.mGpPercentage = (calculation.mGpAmount / calculation.mPriceExcl) * 100;
            }
            catch
            {
                calculation.mGpAmount = 0;
                calculation.mGpPercentage = 0;
                calculation.mPriceExcl = 0;
                calculation.mPriceIncl = 0;
            }
            return calculation;
        }

        public static CalculationType CalculateAmountsFromPriceIncl(decimal pPriceIncl, decimal pCostPrice, decimal pTaxPercentage, bool pIsTaxable)
        {
            CalculationType calculation = new CalculationType();
            try
            {
                calculation.mPriceIncl = pPriceIncl;                
                // A cost of zero or less is treated as 0.0001, so a free item still shows a GP
                // slightly below the excl price.
                if (pCostPrice <= 0)
                    pCostPrice = 0.0001M;
                if (pIsTaxable)
                {
                    // Reverses the tax markup: incl 23 at 15 percent gives excl 20, and with cost
                    // 15 this yields GP 5 and 25 percent.
                    calculation.mPriceExcl = pPriceIncl / (1 + (pTaxPercentage / 100));
                }
                else calculation.mPriceExcl = calculation.mPriceIncl;
                calculation.mGpAmount = calculation.mPriceExcl - pCostPrice;
                calculation.mGpPercentage = (calculation.mGpAmount / calculation.mPriceExcl) * 100;
            }
            catch
            {
                calculation.mGpAmount = 0;
                calculation.mGpPercentage = 0;
                calculation.mPriceExcl = 0;
                calculation.mPriceIncl = 0;
            }

            return calculation;
        }

        public static CalculationType CalculateAmountsFromGpPercent(decimal pGpPercent, decimal pCostPrice, decimal pTaxPercentage, bool pIsTaxable)
        {
            CalculationType calculation = new CalculationType();

            // Capping at 99.9999 keeps the divisor below at 0.0001 or more; at 100 or above it
            // would be zero or negative.
            if (pGpPercent >= 100)
                pGpPercent = 99.9999M;
            if (pCostPrice <= 0)
                pCostPrice = 0.0001M;

            try
            {
                // Price is cost divided by the share left after margin: cost 15 at 25 percent
                // gives 15 / 75 * 100 = 20, so GP is 5. Near the cap the price reaches about a
                // million times the cost.
                calculation.mPriceExcl = (pCostPrice / (100 - pGpPercent)) * 100;
                if (pIsTaxable)
                {
                    calculation.mPriceIncl = calculation.mPriceExcl * (1 + (pTaxPercentage / 100));
                }
                else calculation.mPriceIncl = calculation.mPriceExcl;
                calculation.mGpAmount = calculation.mPriceExcl - pCostPrice;
            }
            catch
            {
                // Reached, for example, on decimal overflow when a very large cost meets a
                // percentage near the cap.
                calculation.mGpAmount = 0;
                calculation.mGpPercentage = 0;
                calculation.mPriceIncl = 0;
                calculation.mPriceExcl = 0;
            }

            return calculation;
        }
    }
}
