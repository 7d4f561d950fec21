/*
 * Extends the ERPConnect R3Connection with several ways of logging on: a connection string, an SSO
 * ticket, or SNC settings for either a direct host or a load-balanced message server. Check is the
 * entry point before use. It obtains an SSO ticket if needed and keeps a connection that still
 * answers Ping; otherwise it closes the connection and reopens it with the configured method.
 * CloseIfNoConnectionScopeIsDefined closes connections that no scope is holding open.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

using ERPConnect;

namespace ERPConnectServices
{
	internal class SAPConnection : R3Connection
	{
		public bool UseSSOTicket { get; internal set; }

		public bool UseSNCSettings { get; internal set; }

		/// <summary>
		/// Supplies a ticket when the incoming message carries none; it is set only through the
		/// constructor that also takes useSSOTicket.
		/// </summary>
		public Func<string> SSOTicketAction { get; internal set; }

		public SAPConnection(string connectionString)
			: base(connectionString)
		{
		}

		public SAPConnection(string connectionString, bool useSSOTicket)
			: base(connectionString)
		{
			UseSSOTicket = useSSOTicket;
		}

		/// <summary>
		/// Chains to the two-argument constructor, so UseSSOTicket is set before the callback is
		/// stored.
		/// </summary>
		public SAPConnection(string connectionString, bool useSSOTicket, Func<string> ssoTicketAction)
			: this(connectionString, useSSOTicket)
		{
			if (ssoTicketAction == null) throw new ArgumentNullException("ssoTicketAction");

			SSOTicketAction = ssoTicketAction;
		}

		public SAPConnection(string host, int systemNumber, SNCSettings sncSettings, string language, string client)
			: base(host, systemNumber, sncSettings, language, client)
		{
			UseSNCSettings = true;
		}

		public SAPConnection(string messageServer, string logonGroup, string sid, SNCSettings sncSettings, string language, string client)
			: base()
		{
			// This constructor sets NWRFC, load balancing and the message-server fields directly
			// instead of passing them to a base constructor.
			this.Protocol = ClientProtocol.NWRFC;
			this.UsesLoadBalancing = true;
			this.MessageServer = messageServer;
			this.LogonGroup = logonGroup;
			this.SID = sid;
			this.Language = language;
			this.Client = client;
			this.SNCSettings = sncSettings;
			this.UseSNCSettings = true;
		}

		public bool Check()
		{
			string ssoTicket = string.Empty;
			if (this.UseSSOTicket)
			{
				try
				{
					// A missing header or a missing operation context is swallowed here; the
					// resulting empty ticket is handled below.
					ssoTicket = OperationContext.Current.IncomingMessageHeaders.GetHeader<string>(HeaderConstants.ECSSSOTicket, "http://www.wellano-software.com/ERPConnectServices");
				}
				catch { }
				if (string.IsNullOrEmpty(ssoTicket) && this.SSOTicketAction != null)
				{
					// A ticket from the callback is also written to the outgoing message headers.
					ssoTicket = this.SSOTicketAction();
					var header = new MessageHeader<string>(ssoTicket).GetUntypedHeader(HeaderConstants.ECSSSOTicket, "http://www.wellano-software.com/ERPConnectServices");
					OperationContext.Current.OutgoingMessageHeaders.Add(header);
				}
				if (string.IsNullOrEmpty(ssoTicket))
				{
					throw new ERPConnectServiceException("SSO ticket couldn't be retrieved from message header or ticket server");
				}
			}
			// A connection that still answers Ping is reused without logging on again.
			if (this.Ping())
			{
				return true;
			}
			try
			{
				// Closing a broken connection may fail; the error is ignored so that the reopen
				// can proceed.
				this.Close();
			}
			catch { }
			try
			{
				// SNC settings take precedence over both the SSO ticket and the connection string.
				if (this.UseSNCSettings)
				{
					this.Open();
				}
				else
				{
					if (string.IsNullOrEmpty(ssoTicket))
					{
						this.Open(this.ConnectionString);
					}
					else
					{
						this.OpenSSO(ssoTicket);
					}
				}
			}
			catch (Exception ex)
			{
				throw new ERPConnectServiceException("Couldn't open connection to SAP server: {0}".ReplaceWith(ex.Message), ex);
			}
			// Returns whether the reopened connection answers Ping, rather than assuming that Open
			// succeeded.
			return this.Ping();
		}

		public void CloseIfNoConnectionScopeIsDefined(ERPConnectionScope connectionScope)
		{
			if (connectionScope == null && this.Ping())
			{
				this.Close();
			}
		}
	}
}
