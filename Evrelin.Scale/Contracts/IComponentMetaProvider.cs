/*
 * Exposes a component's ComponentMeta and raises MetaChanged with it.
 */
using System;
using global::Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Contracts;

public interface IComponentMetaProvider
{
    ComponentMeta Meta { get; }
    event EventHandler<ComponentMeta>? MetaChanged;
}
