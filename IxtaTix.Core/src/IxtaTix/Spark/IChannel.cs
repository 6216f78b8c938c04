/*
 * Exposes a channel's identifier and its release, template and firmware channel names.
 */
using System;
using System.Collections.Generic;

namespace IxtaTix.Spark;

public interface IChannel
{
  Guid Id { get; }
  string ReleaseChannelName { get; }
  string TemplateChannelName { get; }
  List<string> FirmwareChannelNames { get; }
}
