using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using GaldaVel.Diagnostics;

namespace  GaldaVel.SData
{
  /// <summary>
  /// The set of diagnostic results for data/business rule violations in the signalling
  /// of a <see cref="DiagnosesException"/>
  /// </summary>
  [Serializable]
  [XmlTypeAttribute(TypeName = Common.ATOM.DiagnosesName, Namespace = Common.SData.Namespace), XmlRootAttribute(ElementName = Common.ATOM.DiagnosesName, Namespace = Common.SData.Namespace)]
  public class Diagnoses : List<Diagnosis>
  {
  }
}
