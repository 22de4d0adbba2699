/*
 * Round-trips PaymentReference through its text form, which reads prefix|outlet|date|unique id.
 * Implicit conversions turn a reference into text and back. Create parses text and throws
 * PaymentReferenceException on malformed input. Building the text throws for a source that has no
 * prefix.
 */
using System;
using ValbeVan.Common.Enums;
using ValbeVan.Common.Payment;
using Xunit;

namespace ValbeVan.Tests.ValbeVanCommon
{
    public class PaymentReferenceTests
    {
        [Fact]
        public void BuiltReference_ParsesBackToSameValues()
        {
            var built = PaymentReference.Create(PaymentSource.Ecommerce, 12);

            // Both assignments go through implicit conversions. Ecommerce with outlet 12 gives
            // text starting "ECO|12|".
            string text = built;
            PaymentReference parsed = text;

            Assert.StartsWith("ECO|12|", text);
            Assert.Equal(PaymentSource.Ecommerce, parsed.Source);
            Assert.Equal(12, parsed.OutletId);
            Assert.Equal(built.UniqueId, parsed.UniqueId);
            // Dates are compared only down to the second through yyMMddHHmmss, so finer parts of
            // the built date need not survive the text form.
            Assert.Equal(built.Date.ToString("yyMMddHHmmss"), parsed.Date.ToString("yyMMddHHmmss"));
        }

        [Fact]
        public void Parse_AcceptsShortDateCode()
        {
            // A six-digit yyMMdd date code is accepted, and 250131 becomes 31 January 2025 at
            // midnight.
            var parsed = PaymentReference.Create("CRM|3|250131|X");

            Assert.Equal(PaymentSource.Crm, parsed.Source);
            Assert.Equal(new DateTime(2025, 1, 31), parsed.Date);
            Assert.Equal("X", parsed.UniqueId);
        }

        [Theory]
        [InlineData("ABC|12|250131093000|X")]
        [InlineData("STO|12|250131093000")]
        [InlineData("STO|12|20250131|X")]
        public void Parse_RejectsMalformedReference(string reference)
        {
            // Rejected in turn: the unknown prefix ABC, a reference with no unique id part, and an
            // eight-digit date, unlike the six-digit code accepted above.
            Assert.Throws<PaymentReferenceException>(() => PaymentReference.Create(reference));
        }

        [Fact]
        public void CardPaymentReference_GetsStorePrefix()
        {
            // The three-argument Create accepts null, and Pos is written with the STO prefix.
            string text = PaymentReference.Create(PaymentSource.Pos, 7, null);

            Assert.StartsWith("STO|7|", text);
        }

        [Fact]
        public void Build_RejectsSourceWithoutPrefix()
        {
            // Create succeeds for PaymentSource.None; the missing prefix only surfaces when the
            // text is built.
            var reference = PaymentReference.Create(PaymentSource.None, 1);

            Assert.Throws<PaymentReferenceException>(() => reference.ToString());
        }
    }
}
