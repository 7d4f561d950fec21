/*
 * Checks the conversion helpers: an ERPTable to an ADO.NET DataTable, whole or filtered, and to
 * HTML. It also covers SAP text values to .NET types, SAP dates under a non-Gregorian culture, and
 * logon and user names taken from claim and domain forms.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using ERPConnectServices.Utilities;
using Xunit;

namespace ERPConnectServices.Server.Common.Tests
{
    public class ExtensionsTests
    {
        [Fact]
        public void TableConvertsToAdoTableAndHtml()
        {
            ERPTable table = SerializationTests.CreateTable();

            DataTable ado = table.ToADOTable();
            Assert.Equal(2, ado.Rows.Count);
            Assert.Equal(typeof(int), ado.Columns["MENGE"].DataType);
            Assert.Equal(9, ado.Rows[1]["MENGE"]);

            // With a column list and a row filter, only MATNR is kept and the filter picks the
            // second row.
            DataTable filtered = table.ToADOTable(new[] { "MATNR" }, "MATNR = 'M-02'");
            Assert.Single(filtered.Columns.Cast<DataColumn>());
            Assert.Equal("M-02", filtered.Rows[0]["MATNR"]);

            // Markup placed in a cell shows that ToHtml encodes cell text as well as the caption.
            table[0, "MATNR"] = "<b>";
            string html = table.ToHtml("Materials & more");
            Assert.Contains("<caption>Materials &amp; more</caption>", html);
            Assert.Contains("&lt;b&gt;", html);
            Assert.Contains(">MENGE</th>", html);
        }

        [Fact]
        public void ConvertValueReadsSapText()
        {
            Assert.Equal(true, ECSUtility.ConvertValue("X", typeof(bool)));
            Assert.Equal(false, ECSUtility.ConvertValue(" ", typeof(bool)));
            Assert.Equal(new DateTime(2024, 2, 29), ECSUtility.ConvertValue("20240229", typeof(DateTime)));
            Assert.Equal(DateTime.MinValue, ECSUtility.ConvertValue("00000000", typeof(DateTime)));
            // 00490102 reads as 2049-01-02, and eight zeros give DateTime.MinValue rather than an
            // error.
            Assert.Equal(new DateTime(2049, 1, 2), ECSUtility.ConvertValue("00490102", typeof(DateTime)));
            // A trailing minus makes a number negative, so 12.50- gives -12.5. A comma is read as
            // the decimal separator, so 3,75 gives 3.75.
            Assert.Equal(-12.5m, ECSUtility.ConvertValue("12.50-", typeof(decimal)));
            Assert.Equal(3.75m, ECSUtility.ConvertValue("3,75", typeof(decimal)));
            Assert.Equal(-42, ECSUtility.ConvertValue(" 42- ", typeof(int)));
            Assert.Equal(-5f, ECSUtility.ConvertValue("5-", typeof(float)));
            // A null input converted to string yields an empty string, not null.
            Assert.Equal(string.Empty, ECSUtility.ConvertValue(null, typeof(string)));

            // Text that does not fit the target type gives InvalidCastException. An unsupported
            // type gives ArgumentOutOfRangeException, and a null type gives ArgumentNullException.
            Assert.Throws<InvalidCastException>(() => ECSUtility.ConvertValue("4.2", typeof(int)));
            Assert.Throws<InvalidCastException>(() => ECSUtility.ConvertValue("2024", typeof(DateTime)));
            Assert.Throws<ArgumentOutOfRangeException>(() => ECSUtility.ConvertValue("1", typeof(Guid)));
            Assert.Throws<ArgumentNullException>(() => ECSUtility.ConvertValue("1", null));
        }

        [Fact]
        public void SapDateKeepsItsDigitsUnderANonGregorianCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // th-TH uses the Thai Buddhist calendar, whose year differs from the Gregorian one, so
            // parsing bound to the culture would change the digits. The previous culture is
            // restored in finally.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                Assert.Equal(20240105, "20240105".ToSAPDate());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void IdentityHelperParsesLogonAndUserNames()
        {
            // From the Windows claim form, the name after the domain is returned, while a forms
            // claim is refused.
            Assert.Equal("jdoe", IdentityHelper.GetLogonName("0#.w|CORP\\jdoe"));
            Assert.Throws<ERPConnectServiceException>(() => IdentityHelper.GetLogonName("i:0#.f|member|jdoe"));
            Assert.Throws<ArgumentException>(() => IdentityHelper.GetLogonName(""));

            Assert.Equal("jdoe", IdentityHelper.GetUserName("CORP\\jdoe"));
            Assert.Throws<ERPConnectServiceException>(() => IdentityHelper.GetUserName("\\jdoe"));
            Assert.Throws<ERPConnectServiceException>(() => IdentityHelper.GetUserName("jdoe"));
            Assert.Throws<ArgumentException>(() => IdentityHelper.GetUserName("  "));
        }
    }
}
