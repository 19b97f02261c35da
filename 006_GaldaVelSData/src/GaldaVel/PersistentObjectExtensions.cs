/*
 * Converts between PersistentObjectT and SDataObjectT wrappers. The overloads with one type
 * parameter keep the payload and hand the source and its Payload to the new wrapper's constructor.
 * The overloads with two type parameters, for differing persistent and contract payload types,
 * start from a freshly created wrapper and leave copying to an optional action, called with the
 * target first and the source second.
 */
using System;

namespace GaldaVel
{
  using GaldaVel.SData;

  public static class PersistentObjectExtensions
  {
    public static PersistentObjectT<TPayload> ToPersistentObject<TPayload>(this SDataObjectT<TPayload> source) where TPayload : class, new()
    {
      // On the persistent side, that constructor copies Updated, ETag, a clone of Properties and
      // UUID, and the new wrapper refers to the same payload object.
      return (source != null) ? new PersistentObjectT<TPayload>(source, source.Payload) : null;
    }

    public static SDataObjectT<TPayload> ToSDataObject<TPayload>(this PersistentObjectT<TPayload> source) where TPayload : class, new()
    {
      return (source != null) ? new SDataObjectT<TPayload>(source, source.Payload) : null;
    }

    public static PersistentObjectT<TPersistentPayload> ToPersistentObject<TPersistentPayload, TContractPayload>(this SDataObjectT<TContractPayload> source, Action<PersistentObjectT<TPersistentPayload>, SDataObjectT<TContractPayload>> action)
      where TPersistentPayload : class, new()
      where TContractPayload : class, new()
    {
      // The overload below always returns a new object, even for a null source, so the action
      // alone decides what is copied; without one the result holds only a new TPayload.
      var target = ToPersistentObject<TPersistentPayload, TContractPayload>(source);
      if (target != null && action != null)
      {
        action(target, source);
      }

      return target;
    }

    public static SDataObjectT<TContractPayload> ToSDataObject<TPersistentPayload, TContractPayload>(this PersistentObjectT<TPersistentPayload> source, Action<SDataObjectT<TContractPayload>, PersistentObjectT<TPersistentPayload>> action)
      where TPersistentPayload : class, new()
      where TContractPayload : class, new()
    {
      var target = ToSDataObject<TPersistentPayload, TContractPayload>(source);
      if (target != null && action != null)
      {
        action(target, source);
      }

      return target;
    }

    public static PersistentObjectT<TPersistentPayload> ToPersistentObject<TPersistentPayload, TContractPayload>(this SDataObjectT<TContractPayload> source)
      where TPersistentPayload : class, new()
      where TContractPayload : class, new()
    {
      return PersistentObjectT<TPersistentPayload>.Create();
    }

    public static SDataObjectT<TContractPayload> ToSDataObject<TPersistentPayload, TContractPayload>(this PersistentObjectT<TPersistentPayload> source)
      where TPersistentPayload : class, new()
      where TContractPayload : class, new()
    {
      return SDataObjectT<TContractPayload>.Create();
    }

  }
}
