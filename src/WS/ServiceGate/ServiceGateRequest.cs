using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using System.Xml.Xsl;

using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;

namespace Velmetia.WS.ServiceGate
{
    /// <summary>
    /// Abstract generic class request.
    /// </summary>
    /// <typeparam name="TResponse">Respone type</typeparam>
    public abstract class ServiceGateRequest<TResponse> : ServiceGateRequest
    where TResponse : ServiceGateResponse, new()
    {
        #region Public static attributes
        /// <summary>
        /// Returns an instance of complice response type.
        /// </summary>
        public static readonly Type CompliceResponseType = typeof(TResponse);
        #endregion

        /// <summary>
        /// Returns an instance of complice response type.
        /// </summary>
        public override Type GetCompliceResponseType()
        {
            // Same value as the static CompliceResponseType, exposed virtually so callers holding
            // the non-generic base can get it.
            return typeof(TResponse);
        }
        /// <summary>
        /// Create a new response instance.
        /// </summary>
        /// <returns>a new response </returns>
        public override ServiceGateResponse CreateResponseInstance()
        {
            // New responses start as Success, overriding ServiceGateResponse's default of Failure;
            // processors must set Failure explicitly.
            ServiceGateResponse r = new TResponse();
            r.State = ResponseState.Success;
            return r;
        }

        #region Public methods
        /// <summary>
        /// Processes self on the specified IRequestProcessable object.
        /// </summary>
        /// <param name="messageProcessor">message processing object</param>
        /// <returns>response</returns>
        public new TResponse Process(IRequestProcessable messageProcessor)
        {
            // The cast throws InvalidCastException if the processor returns a response of a
            // different type than TResponse.
            return (TResponse)base.Process(messageProcessor);
        }
        #endregion
    }

    /// <summary>
    /// Class with processing's call back argument data.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ProcessRequestCompletedEventArgs<T> : ProcessRequestCompletedEventArgs
        where T : ServiceGateResponse
    {
        /// <summary>
        /// Gets the response.
        /// </summary>
        public new T Response { get => (T)base.Response; }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="response">response</param>
        /// <param name="e">exception</param>
        /// <param name="canceled">canceled</param>
        /// <param name="state">state</param>
        internal ProcessRequestCompletedEventArgs(T response, Exception e, bool canceled, object state)
            : base(response, e, canceled, state) { }
    }

    /// <summary>
    /// Abstract class representing a request.
    /// This is a common base class for request classes of different response kinds.
    /// If you want to process the response strongly typed you must use a derived 
    /// generic request class.
    /// </summary>
    public abstract class ServiceGateRequest : ServiceGateMessage
    {
        #region Instance attributes
        /// <summary>
        /// Database Id of the database in which the request is processed
        /// </summary>
        private int _SourceDatabaseId = 0;

        /// <summary>
        /// Created on demand by SetHttpContext; stays null when no context was supplied.
        /// </summary>
        private HttpContextInfo _HttpContextInfo;
        #endregion

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public ServiceGateRequest()
        {
        }

        #region Abstract API
        /// <summary>
        /// Returns an instance of complice response type.
        /// </summary>
        public abstract Type GetCompliceResponseType();
        /// <summary>
        /// Create a new instance of response.
        /// </summary>
        /// <returns></returns>
        public abstract ServiceGateResponse CreateResponseInstance();
        #endregion

        /// <summary>
        /// Database Id of the database in which the request is processed
        /// </summary>
        public int SourceDatabaseId { get => _SourceDatabaseId; set => _SourceDatabaseId = value; }

        /// <summary>
        /// Přepravovaná instance <see cref="ServiceGate.HttpContextInfo"/> informace o kontextu <see cref="HttpContextInfo"/> (kde dochází ke zpracování).
        /// Pokud dojde k nastavení hodnoty, tak nastavenou hodnotu je potřeba na server přenést, do žádné z metod 
        /// vrstev IRequestProcessable není předáván žádný <see cref="HttpContextInfo"/> parametr (informace o WEB API).
        /// Je potřeba informace do <see cref="ServiceGateRequest"/> uložit pro odeslání na Server.
        /// Metodou pro uložení slouží <see cref="ServiceGateRequest.SetHttpContext(HttpContext,HttpContextInfoKind)"/>.
        /// </summary>
        public HttpContextInfo HttpContextInfo { get => _HttpContextInfo; set => _HttpContextInfo = value; }

        /// <summary>
        /// Nastaví informace o <paramref name="httpContext"/> (kontextu) do instance <see cref="HttpContextInfo"/>.
        /// Tato informace je přenášena na Server, aby mohla být předána VS odpovídající <see cref="Microsoft.AspNetCore.Http.HttpContext"/>.
        /// </summary>
        /// <param name="httpContext">Kontext o který se jedná.</param>
        /// <param name="contextInfoKind">Informace o kontextu - bitová škála, aby bylo možné specificky vytvořit informaci</param>
        public void SetHttpContext(HttpContext httpContext, HttpContextInfoKind contextInfoKind = HttpContextInfoKind.All)
        {
            // Null context leaves existing info untouched; a non-null one merges into any info
            // already set instead of replacing it.
            if (httpContext == null) return;
            if (_HttpContextInfo == null)
                _HttpContextInfo = new HttpContextInfo();

            // verze webApi
            if (httpContext.Request?.Headers?.TryGetValue(HttpContextInfo.WebApiVersionHeaderName, out var version) == true)
            {
                // The version header is applied regardless of contextInfoKind flags.
                _HttpContextInfo.ClientPlatformKind = HttpContextInfo.CallerPlatformKind.WebApi;
                _HttpContextInfo.ClientPlatformVersion = version;
            }

            // TraceIdentifier z DataServer nevezmá hodnotu, tak se použije GUID
            if (contextInfoKind.HasFlag(HttpContextInfoKind.TraceIdentifier))
                _HttpContextInfo.TraceIdentifier = string.IsNullOrWhiteSpace(httpContext.TraceIdentifier) ? Guid.NewGuid().ToString() : httpContext.TraceIdentifier;

            // CorrelationId
            StringValues correlationId = default;
            // CorrelationId is only set when the header exists; a present but blank header gets a
            // fresh GUID, an absent header leaves the previous value.
            if (contextInfoKind.HasFlag(HttpContextInfoKind.CorrelationId) &&
                 httpContext.Request?.Headers?.TryGetValue(HttpContextInfo.CorrelationIdHeaderName, out correlationId) == true)
            {
                string corId = correlationId.ToString();
                _HttpContextInfo.CorrelationId = string.IsNullOrWhiteSpace(corId) ? Guid.NewGuid().ToString() : corId;
            }

            // HTTP request informace
            if (contextInfoKind.HasFlag(HttpContextInfoKind.HttpRequest) && httpContext.Request != null)
            {
                // Request info is captured only if path or host is known, so an empty request does
                // not overwrite earlier info.
                if (httpContext.Request.Path.HasValue || httpContext.Request.Host.HasValue)
                {
                    this._HttpContextInfo.HttpRequestInfo = new HttpRequestInfo()
                    {
                        Scheme = httpContext.Request.Scheme,
                        Host = httpContext.Request.Host.Value,
                        Method = httpContext.Request.Method,
                        Path = httpContext.Request.Path.Value,
                        QueryString = httpContext.Request.QueryString.Value,
                    };
                }
            }
            #region záznam období
            // Only requests implementing IRecordPeriodListAccessor collect periods; the header may
            // repeat and each value may be a comma list, e.g.
            // "Accounting=0x…,Custom|HumanResources=2024-01-31".
            if (httpContext.Request != null &&
                this is IRecordPeriodListAccessor periodListAccessor &&
                httpContext.Request.Headers.TryGetValue(RecordPeriodsList.RequestHeaderName, out var values))
            {
                List<string> ids = new List<string>();
                foreach (string id in values.Where(h => !string.IsNullOrWhiteSpace(h)))
                {
                    ids.AddRange(
                            id
                                .Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)
                                .Where(h => !string.IsNullOrWhiteSpace(h))
                                .Select(h => h.Trim())
                            );
                }
                // Duplicates are removed after trimming, so " A=1" and "A=1" count once; parsed
                // entries are appended to any already in the list.
                foreach (string id in ids.Distinct())
                {
                    if (string.IsNullOrWhiteSpace(id)) continue;
                    string[] idPieces;
                    bool isOldPeriodKindFormat;
                    // The legacy form "Custom|Code=Value" is always treated as Custom, with Code
                    // kept as the kind string.
                    if (id.StartsWith(PeriodKind.Custom.ToString() + "|", StringComparison.OrdinalIgnoreCase))
                    {
                        isOldPeriodKindFormat = true;
                        idPieces = id.Substring((PeriodKind.Custom.ToString() + "|").Length).Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    else
                    {
                        isOldPeriodKindFormat = false;
                        idPieces = id.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);
                    }
                    // Splitting on "=" drops empty parts, so "Kind=" or "=Value" yields fewer than
                    // two pieces and throws; parts past the second are ignored.
                    if (idPieces.Length < 2)
                    {
                        throw new ServiceGateException($"Request header '{RecordPeriodsList.RequestHeaderName}' contains a bad value. Format of value is '[PeriodKind]=[PeriodValue]'. Current value is: {id}.");
                    }

                    string periodKindString = idPieces[0];
                    PeriodKind periodKind;
                    if (isOldPeriodKindFormat)
                        periodKind = PeriodKind.Custom;
                    else if (!Enum.TryParse(periodKindString, out periodKind))
                    {
                        // The error lists every PeriodKind name so the caller sees the accepted
                        // values.
                        var periodKindStrings = string.Join(",", Enum.GetValues(typeof(PeriodKind)).OfType<PeriodKind>().Select(v => v.ToString()));
                        throw new ServiceGateException($"Request header '{RecordPeriodsList.RequestHeaderName}' contains a bad value. Period kind must be one of values: '{periodKindStrings}'. Current value is: {id}.");
                    }

                    string periodValue = idPieces[1];
                    switch (periodKind)
                    {
                        case PeriodKind.Calendar:
                        case PeriodKind.Accounting:
                            {   // záznam formátu 0x + 64 hexadecimálních znaků
                                // Only a lowercase "0x" prefix is removed; the remainder must be
                                // exactly 64 characters, though the characters themselves are not
                                // checked to be hex.
                                if (periodValue.StartsWith(RecordPeriodsList.HexStringPrefix))
                                    periodValue = periodValue.Substring(RecordPeriodsList.HexStringPrefix.Length);

                                if (periodValue.Length != RecordPeriodsList.PeriodHexStringLength)
                                {
                                    throw new ServiceGateException(
                                        $"Request header '{RecordPeriodsList.RequestHeaderName}' contains a bad value for '{periodKind}' period. It must be a hex string of {RecordPeriodsList.PeriodHexStringLength} chars (excluding '{RecordPeriodsList.HexStringPrefix}' prefix.). Current value is: '{id}'.");
                                }
                            }
                            break;
                        case PeriodKind.Custom:
                            // The code is matched with or without a trailing 's', and either
                            // spelling is normalized to the canonical code before storing.
                            if (periodKindString.Equals(CustomRecordPeriods.Codes.HumanResources, StringComparison.OrdinalIgnoreCase) ||
                                periodKindString.Equals(CustomRecordPeriods.Codes.HumanResources.TrimEnd(new char[] { 's', 'S' }), StringComparison.OrdinalIgnoreCase)
                                )
                            {
                                periodKindString = CustomRecordPeriods.Codes.HumanResources;
                                if (!DateTime.TryParse(
                                                        periodValue,
                                                        null,
                                                        System.Globalization.DateTimeStyles.RoundtripKind |
                                                            System.Globalization.DateTimeStyles.AllowWhiteSpaces,
                                                        out var dt
                                                        ))
                                {
                                    throw new ServiceGateException(
                                        $"Request header '{RecordPeriodsList.RequestHeaderName}' contains a bad value for '{periodKind}' period. It must be convertible to DateTime. Current value is: '{id}'.");
                                }
                                // Time of day is dropped and the date stored in invariant culture,
                                // so equal dates from different input formats produce the same
                                // string.
                                periodValue = Convert.ToString(dt.Date, System.Globalization.CultureInfo.InvariantCulture);
                            }
                            break;
                    }

                    periodListAccessor.RecordPeriodsList.Add(new RecordPeriodInfo()
                    {
                        Kind = periodKindString,
                        RecordPeriod = periodValue
                    });
                }

            }
            #endregion záznam období
        }


        #region Serialization
        /// <summary>
        /// Restore all additional request's properties.
        /// </summary>
        internal override void ReadRootAttributes(XmlReader reader)
        {
            TransformReference = reader.GetAttribute("TRANSFORMATION");
            // A missing or unparsable number yields 0, which WriteRootAttributes treats as unset.
            SourceDatabaseId = XmlGateConvert.ToInt32(reader.GetAttribute("SourceDatabaseNumber"), 0);
        }
        /// <summary>
        /// Add additional properties required by ServiceGate message schema.
        /// </summary>
        /// <param name="writer">writer</param>
        internal override void WriteRootAttributes(XmlWriter writer)
        {
            if (!string.IsNullOrEmpty(TransformReference))
                writer.WriteAttributeString("TRANSFORMATION", TransformReference);
            // Zero or negative ids are not written, so they read back as 0.
            if (SourceDatabaseId > 0)
                writer.WriteAttributeString("SourceDatabaseNumber", SourceDatabaseId.ToString());
        }
        /// <summary>
        /// Test if the root element name provided is correct.
        /// </summary>
        /// <param name="rootElementName"></param>
        internal override void CheckRootElementName(string rootElementName)
        {
            if (rootElementName != GetRootElementName())
            {
                throw new System.ApplicationException(
                  String.Format("Unexpected root element name '{0}'.",
                                rootElementName));
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Processes self on the specified IRequestProcessable object.
        /// </summary>
        /// <param name="messageProcessor">message processing object</param>
        /// <returns>response</returns>
        public ServiceGateResponse Process(IRequestProcessable messageProcessor)
        {
            return messageProcessor.ProcessRequest(this);
        }
        /// <summary>
        /// Asynchronously processes self on the specified IRequestProcessable object.
        /// </summary>
        /// <param name="messageProcessor">message processor</param>
        /// <param name="cancellationToken">cancellation token (optional)</param>
        /// <returns>a task with result of processing</returns>
        public System.Threading.Tasks.Task<ServiceGateResponse> ProcessAsync(IRequestProcessableAsync messageProcessor,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            return messageProcessor.ProcessRequestAsync(this, cancellationToken);
        }
        /// <summary>
        /// Builds output string.
        /// </summary>
        /// <returns>string built</returns>
        public override string BuildOutput()
        {
            // Requests are always output as raw XML; unlike responses, they have no transform
            // result.
            return RawXml;
        }
        /// <summary>
        /// Saves self to named file.
        /// </summary>
        /// <param name="file">file name</param>
        public override void SaveAs(string file)
        {
            using (FileStream s = ServiceGateMessage.CreateFileStreamForWriting(file))
            {
                WriteMessageContentToStream(s, ServiceGateMessage.WriterSettingsForFileOutput);
            }
        }
        #endregion
    }
}
