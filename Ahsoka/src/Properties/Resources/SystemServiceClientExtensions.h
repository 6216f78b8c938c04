#pragma once
#include <string>
#include "SystemServiceClient.h"

namespace AhsokaSystem
{
	// Uploads an application package to the target's SystemService in chunks.
	MessageReplyStatus LoadApplication(SystemServiceClient& client, const std::string& packagePath, bool autoload);
}
