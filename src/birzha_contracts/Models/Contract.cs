/*
 * Describes one commodity supply contract as a flat entity: an integer key, dates, parties,
 * volume, price, payment split, penalties and status, with each fixed choice expressed as a nested
 * enum. Entity Framework Core maps it through the Contract set, and resolution records refer to it
 * by its key.
 */
using System;

namespace birzha_contracts.Models
{
    public class Contract
    {
        /// <summary>
        /// Enum members here and below are stored as their integer positions by default, so
        /// inserting or reordering members changes what existing rows mean; new members belong at
        /// the end.
        /// </summary>
        public enum Categories
        {
            Shell_Rock_Limestone,
            Hematite_Pellets,
            Limestone_Flux,
            Blast_Furnace_Slag,
            Coking_Coal,
            Steam_Coal,
            Coal_Concentrate,
            Nickel_Cathodes,
            Copper_Cathodes,
            Pig_Iron_A_Grade,
        }

        public enum Delivery
        {
            FOB_Tonnes,
            FOB_Mts,
            FAS_Tonnes, 
            FAS_Mts,
            CIF_Tonnes, 
            CIF_Mts
        }

        public enum WhoPay
        {
            Buyer, 
            Seller
        }

        public enum Status
        {
            InProcess, 
            Closed
        }

        public enum Countries
        {
            Russia,
            Australia,
            Brazil, 
            Belorussia, 
            Serbia,
             Turkey,
            Malaysia,
            China
        }

        public enum Currency
        {
            US_Dollars, 
            Euro
        }

        public enum DaysOfMonth
        {
            First,
            Last
        }

        public enum Tonnes
        {
            Metric, 
            Long, 
            Fine
        }

        public enum PaymentForm
        {
            Cash,
            Non_Cash
        }


        /// <summary>
        /// Named Id, so Entity Framework Core treats it as the primary key by convention.
        /// </summary>
        public int Id { get; set; }
        public DateTime CreatingData { get; set; }
        public Categories Category { get; set; }
        public Countries Country { get; set; }
        public string Supplier { get; set; }
        public string Organisation { get; set; }
        public int Volume { get; set; }
        public Tonnes MeasureForVolume { get; set; }
        /// <summary>
        /// Stored as a single-precision float, unlike the double-precision price and penalty
        /// fields.
        /// </summary>
        public float TonnageTolerance { get; set; }
        public Delivery DeliveryForm { get; set; }
        public WhoPay WhoPayDelivery { get; set; }
        public double PriceOfTonne { get; set; }
        public Currency CurrencyForPrice { get; set; }

        public enum Payment
        {
            _30,
            _50,
            _100
        }

        public PaymentForm PaymentForms { get; set; }
        /// <summary>
        /// The three payment-stage properties share the Payment enum, so each stage independently
        /// picks one of its three members.
        /// </summary>
        public Payment Prepayment { get; set; }
        public Payment PaymentOnLoadingDocuments { get; set; }
        public Payment PaymentAfterReceiving { get; set; }

        public double PenaltyForOnceLate { get; set; }
        public double PenaltyForMonthLate { get; set; }
        public DateTime DateOfSigningContract { get; set; }
        public string PlaceOfSigningContract { get; set; }
        public DateTime ContractShipping { get; set; }
        public DaysOfMonth MonthBegginingEnding { get; set; }
        public DateTime DeliveryStart { get; set; }
        public DateTime DeliveryEnd { get; set; }
        public Status ContractStatus { get; set; }
    }
}
