#include "DefaultServiceClient.h"

namespace DefaultNameSpace
{
	DefaultServiceClient::DefaultServiceClient()
		: AhsokaClientBase<DefaultTransportIdEnum>(ConfigurationLoader::GetServiceConfig("DefaultService"), make_shared<DefaultServiceMessages>())
	{
	}

	DefaultServiceClient::DefaultServiceClient(const ServiceConfiguration& config)
		: AhsokaClientBase<DefaultTransportIdEnum>(config, make_shared<DefaultServiceMessages>())
	{
	}

%SERVICE_METHODS%
	// Service Notifications
%SERVICE_NOTIFICATIONS%
}
