using System;
using System.Xml.Linq;

namespace Velmetia.Clients.ServiceGate.Services
{
    /// <summary>
    /// Třída SoapEnvelope obsahující informace požadavku WebMetody.
    /// </summary>
    internal sealed class SoapEnvelope
    {
        /// <summary>
        /// Inicializuje novou instanci třídy SoapEnvelope.
        /// </summary>
        /// <param name="envelopeString">Envelope ve formátu XML řetæzce.</param>
        public SoapEnvelope(String envelopeString)
        {
            // Parses eagerly, so malformed response text throws XmlException here, before the
            // caller can check for a Fault.
            this._doc = XDocument.Parse(envelopeString);
        }
        /// <summary>
        /// Zde je uložen SOAP header součást Envelope. Pokud Soap Header neexistuje tak vrací null.
        /// </summary>
        public XElement Header { get { return this._doc.Root.Element(SoapClientBase.SoapScheme + "Header"); } }

        /// <summary>
        /// Zde je uložen SOAP Fault součást Envelope. Jestliže Fault nebyl vyvolán, pak je zde null.
        /// </summary>
        public XElement Fault { get { return this._doc.Root.Element(SoapClientBase.SoapScheme + "Fault"); } }

        /// <summary>
        /// Zde je uložen SOAP body součást Envelope. Pokud Soap Body neexistuje tak vrací null.
        /// </summary>
        public XElement Body { get { return this._doc.Root.Element(SoapClientBase.SoapScheme + "Body"); } }
        /// <summary>DOM objekt parsovaný z dodaného textu</summary>
        private XDocument _doc;
    }
}
