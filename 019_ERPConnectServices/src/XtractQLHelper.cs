using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace ERPConnectServices
{
    /// <summary>
    /// Helper class for executing XtractQL Explorer queries and testing connections.
    /// </summary>
    internal static class XtractQLHelper
    {
        /// <summary>
        /// Tests the connection to the XtractQL backend system.
        /// Parameters:
        /// co - The Connection object and their properties are used for the connection test process.
        /// </summary>
        public static void TestConnection(Connection co)
        {
            XQLConnection conn = new XQLConnection(co.ToString());
            conn.Open();
            conn.Close();
        }

        /// <summary>
        /// Tests the connection to the XtractQL backend system and shows a message describing the result of the connection test process in a MessageBox.
        /// Parameters:
        /// co - The Connection object and their props are used for the connection test process.
        /// displayMessage - If true then a message box is displayed when the connection succeeds.
        /// </summary>
        public static bool TestConnection(Connection co, bool displayMessage)
        {
            string message = null;
            try
            {
                // Any exception, not only connection errors, is turned into a false result with
                // its message shown.
                TestConnection(co);
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }

            if (message == null)
            {
                if (displayMessage)
                {
                    MessageBox.Show("The XtractQL Explorer connected successfully to the SAP/R3 System using the given connection parameters.", "XtractQL Explorer", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                return true;
            }

            // The error box is shown even when displayMessage is false; that flag only suppresses
            // the success message.
            MessageBox.Show("The XtractQL Explorer could not successfully connect to the SAP/R3 System using the given connection parameters. Please check your settings and test your network connection. The following error occurred:\n\n" + message, "XtractQL Explorer", MessageBoxButtons.OK, MessageBoxIcon.Error);
            return false;
        }

        /// <summary>
        /// Returns results from an XtractQL query execution.
        /// Parameters:
        /// co - A valid Connection object.
        /// query - The XtractQL script.
        /// pc - Collection with additional results like return variables.
        /// </summary>
        public static DataTable Execute(Connection co, string query, out XQLParameterCollection pc)
        {
            DataTable dt = null;
            XQLConnection conn = null;
            // pc stays null if anything before the execution step throws.
            pc = null;
            try
            {
                conn = new XQLConnection(co.ToString());
                conn.Open();
                XQLCommand cmd = new XQLCommand(query, conn);

                if (Parameter.List.Count > 0)
                {
                    foreach (KeyValuePair<string, Parameter> p in Parameter.List)
                    {
                        object value;
                        // Only STRING and INT32 are accepted, compared case-insensitively; any
                        // other type aborts the whole execution before the script runs, and the
                        // finally block still closes the connection.
                        switch (p.Value.Type.ToUpper())
                        {
                            case "STRING":
                                value = p.Value.Value;
                                break;
                            case "INT32":
                                // Convert.ToInt32 throws on text that is not a valid 32-bit
                                // integer, so one bad value fails the query.
                                value = Convert.ToInt32(p.Value.Value);
                                break;
                            default:
                                throw new InvalidOperationException("Unknown data type.");
                        }

                        cmd.Parameters.Add(new XQLParameter(p.Key, value));
                    }
                }

                try
                {
                    dt = cmd.ExecuteDataTable();
                }
                catch (Exception ex)
                {
                    // An exception whose message starts with "no return data selected" (any case,
                    // leading spaces ignored) is treated as a script that ran without a result
                    // set: dt stays null and the return values are still handed back.
                    if (!ex.Message.ToUpper().Trim().StartsWith("NO RETURN DATA SELECTED"))
                    {
                        throw;
                    }
                }

                pc = cmd.Parameters;

                // The result table is exposed under "@RETVAL" too, unless the script already set
                // that name, so callers can read every result from pc alone.
                if (dt != null && !pc.Contains("@RETVAL"))
                {
                    pc.Add(new XQLParameter("@RETVAL", dt));
                }
            }
            finally
            {
                // conn is null if the constructor threw, and Open may have failed, so only an
                // opened connection is closed.
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }
            return dt;
        }
    }
}
