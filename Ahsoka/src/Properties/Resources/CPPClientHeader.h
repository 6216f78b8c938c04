#pragma once
#include <climits>
#include <memory>
#include "AhsokaClientBase.h"
#include "DefaultServiceMessages.hpp"

using namespace std;
using namespace AhsokaServiceFramework;

namespace DefaultNameSpace
{
	class DefaultServiceClient : public AhsokaClientBase<DefaultTransportIdEnum>
	{
		public:
			DefaultServiceClient();
			DefaultServiceClient(const ServiceConfiguration& config);

			// Service Requests
%SERVICE_METHODS%
			// Service Notifications
%SERVICE_NOTIFICATIONS%
	};
}
