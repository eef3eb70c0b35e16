/*
 * Builds an XML text as one growing string, appending tags and attributes in the order the methods
 * are called. Callers must pair each open call with its matching close. Level objects become
 * single elements whose attributes hold a type, a world position and Euler angles. The per-object
 * writers (light, button, portal, teleport, field) share one start/end pair and insert their own
 * attributes between the two calls. getXml returns everything appended so far.
 */
using UnityEngine;

public class XMLTrunyoWriter {

	/// <summary>
	/// Shared output buffer; every node method appends to it, and only the constructor resets it.
	/// </summary>
	private string str;

	public XMLTrunyoWriter () {
		str = string.Empty;
	}

	public void nodeOpen (string name) {
		str += "<" + name + ">\n";
	}

	/// <summary>
	/// The opening tag is followed by cont exactly as given, with no closing tag. A null cont
	/// leaves only the open tag, so later calls write its children.
	/// </summary>
	public void nodeOpen (string name, string cont) {
		str += "<" + name + ">\n";	
		if (cont!=null) str += cont; 
	}

	// Per poder afegir atributs en linea: 
	public void nodeOpenAttribute(string name) {
		// The tag is left without its ">" so nodeAddAttribute calls can add attributes until
		// nodeCloseAttribute ends it.
		str += "<" + name;
	}
	public void nodeCloseAttribute () {
		str += ">\n";
	}
	public void nodeAddAttribute (string nom, string val) {
		str += addPropertyString(nom, val); 
	}
	public void nodeAddAttribute (string nom, float val) {
		str += addPropertyFloat(nom, val, false); 
	}

	public void nodeClose (string name) {
		str += "</" + name + ">\n";	
	}

	public void nodePiece (string tipus, Transform trans, bool flagRound) {
		nodeTransform ("piece", tipus, trans, flagRound);
	}

	/// <summary>
	/// Uses world-space position and eulerAngles, not local values, so a parented piece is saved
	/// where it appears in the scene.
	/// </summary>
	public void nodeTransform (string tagName, string tipus, Transform trans, bool flagRound) {
		nodePositionRotation (tagName, tipus, trans.position, trans.eulerAngles, flagRound); 
	}

	/// <summary>
	/// Rotation is written as zeros, and all six values always go through the one-decimal rounding.
	/// </summary>
	public void nodePosition (string tagName, string tipus, Vector3 v) {
		nodePositionRotation (tagName, tipus, v, Vector3.zero, true); 
	}

	public void nodePositionRotation (string tagName, string tipus, Vector3 v, Vector3 q, bool flagRound) {
		nodePositionRotationStart (tagName, tipus, v, q, flagRound); 
		nodePositionRotationEnd (tagName); 
	}
	/// <summary>
	/// Writes "&lt;tag" plus type, x, y, z, qx, qy, qz but not the closing "&gt;", so callers can
	/// append more attributes before nodePositionRotationEnd. The q values are Euler angles in
	/// degrees, not quaternion components.
	/// </summary>
	public void nodePositionRotationStart (string tagName, string tipus, Vector3 v, Vector3 q, bool flagRound) {
		str += "<" + tagName;
		str += addPropertyString ("type", tipus);

		str += addPropertyFloat ("x", v.x, flagRound); 
		str += addPropertyFloat ("y", v.y, flagRound); 
		str += addPropertyFloat ("z", v.z, flagRound); 

		str += addPropertyFloat ("qx", q.x, flagRound); 
		str += addPropertyFloat ("qy", q.y, flagRound); 
		str += addPropertyFloat ("qz", q.z, flagRound); 
	}
	/// <summary>
	/// Ends the start tag and writes the end tag at once, giving an element with attributes only,
	/// e.g. &lt;piece type="pfBoto" x="1" ...&gt;&lt;/piece&gt;.
	/// </summary>
	public void nodePositionRotationEnd (string tagName) {
		str += "></" + tagName + ">\n";
	}


	public void nodeLight(Light llum) {
		// The light's type enum name becomes the type attribute. Position and angles are rounded,
		// but color, intensity, range and spotAngle are written unrounded.
		nodePositionRotationStart ("llum", llum.type.ToString (), llum.transform.position, llum.transform.eulerAngles, true); 

		str += addPropertyFloat ("r", llum.color.r, false); 
		str += addPropertyFloat ("g", llum.color.g, false); 
		str += addPropertyFloat ("b", llum.color.b, false); 

		str += addPropertyFloat ("intensity", llum.intensity, false); 
		str += addPropertyFloat ("range", llum.range, false); 
		str += addPropertyFloat ("spotAngle", llum.spotAngle, false); 

		nodePositionRotationEnd ("llum"); 
	}
	public void nodeBoto(boto bot) {
		// Buttons share the generic "piece" element and are told apart only by type pfBoto. Flags
		// come from bool.ToString and are written as True or False.
		nodePositionRotationStart ("piece", "pfBoto", bot.transform.position, bot.transform.eulerAngles, false); 

		str += addPropertyString ("nom", bot.nom);
		str += addPropertyString ("ObjectTypeToActivate", bot.ObjectTypeToActivate);
		str += addPropertyString ("nomObjectToActivate", bot.nomObjectToActivate);
		str += addPropertyBool ("flagPermanent", bot.flagPermanent);
		str += addPropertyBool ("flagActive", bot.flagActive);

		nodePositionRotationEnd ("piece"); 
	}
	public void nodePortal(portal porta) {
		nodePositionRotationStart ("piece", "pfPortal", porta.transform.position, porta.transform.eulerAngles, false); 

		str += addPropertyString ("nom", porta.nom);
		str += addPropertyFloat ("timeAnimationOpen", porta.timeAnimationOpen, false);
		str += addPropertyFloat ("timeAnimationClose", porta.timeAnimationClose, false);
		// The portal's timeTimer field is saved under the attribute name timeOpened.
		str += addPropertyFloat ("timeOpened", porta.timeTimer, false);
		str += addPropertyBool ("flagPermanent", porta.flagPermanent);
		str += addPropertyBool ("flagOpenOnCollision", porta.flagOpenOnCollision);
		str += addPropertyBool ("flagActive", porta.flagActive);

		nodePositionRotationEnd ("piece"); 
	}
	public void nodeTeletransport(teletransport tel) {
		nodePositionRotationStart ("piece", "pfTeletransport", tel.transform.position, tel.transform.eulerAngles, false); 

		str += addPropertyString ("nom", tel.nom);
		str += addPropertyString ("nomDestination", tel.nomDestination);
		str += addPropertyBool ("flagActive", tel.flagActive); 

		nodePositionRotationEnd ("piece"); 
	}
	public void nodeCamp(camp campo) {
		nodePositionRotationStart ("piece", "pfCamp", campo.transform.position, campo.transform.eulerAngles, false); 

		str += addPropertyString ("nom", campo.nom);
		str += addPropertyFloat ("forsaMax", campo.forsaMax, false);
		// Requires a SphereCollider on the same GameObject as the camp, because its radius is
		// saved as radi.
		str += addPropertyFloat ("radi", campo.GetComponent<SphereCollider>().radius, false);
		str += addPropertyBool ("flagOut", campo.flagOut);
		str += addPropertyBool ("flagActive", campo.flagActive);

		nodePositionRotationEnd ("piece"); 
	}


	/// <summary>
	/// Rounds to one decimal by scaling: 2.36 becomes 23.6, then 24, then 2.4. Mathf.Round sends
	/// exact halves to the even integer, so 0.25 becomes 2.5, then 2, then 0.2.
	/// </summary>
	private string addPropertyFloat (string nom, float val, bool flagRound) {
		if (flagRound) {
			val *= 10;
			val = Mathf.Round (val);
			val /= 10;
			return (" " + nom + "=\"" + val.ToString () + "\"");
		} else return (" " + nom + "=\"" + val.ToString () + "\"");
	}
	private string addPropertyInt (string nom, int val) {
		return (" " + nom + "=\"" + val.ToString () + "\"");
	}
	private string addPropertyString (string nom, string val) {
		return (" " + nom + "=\"" + val + "\"");
	}
	private string addPropertyBool (string nom, bool val) {
		return (" " + nom + "=\"" + val.ToString () + "\"");
	}

	/// <summary>
	/// With flagCDATA the content goes inside a CDATA section, so markup characters in cont stay
	/// text. Without it, cont is inserted as is. The element is written on one line.
	/// </summary>
	public void nodeCreate (string name, string cont, bool flagCDATA) {
		str += "<" + name + ">";	
		if (flagCDATA) str += "<![CDATA["; 
		str += cont; 
		if (flagCDATA) str += "]]>";
		str += "</" + name + ">\n";	
	}


	/// <summary>
	/// Does not clear the buffer, so a later call returns the same text plus anything added since.
	/// </summary>
	public string getXml () {
		return str;	
	}
}
