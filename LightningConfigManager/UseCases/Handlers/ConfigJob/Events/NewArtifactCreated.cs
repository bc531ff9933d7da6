/*
 * Event carrying the ArtifactInfo of a newly created artifact; construction throws
 * ArgumentNullException on null, so handlers can read CreatedArtifact without checking it.
 */
using System;
using Brarovo.Front.Api.LightningConfigManager.Entities.Models.ValueObjects;
using Brarovo.Front.Api.LightningConfigManager.Interfaces;

namespace Brarovo.Front.Api.LightningConfigManager.UseCases.Handlers.ConfigJob.Events;

public class NewArtifactCreated : IMyEvent
{
    public ArtifactInfo CreatedArtifact { get; }

    public NewArtifactCreated(ArtifactInfo artifactInfo)
    {
        CreatedArtifact = artifactInfo ?? throw new ArgumentNullException(nameof(artifactInfo));
    }
}
