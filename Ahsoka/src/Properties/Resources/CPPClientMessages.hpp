#pragma once
#include "AhsokaMessagesBase.h"
#include "Services.pb.h"

using namespace AhsokaServiceFramework;

namespace DefaultNameSpace
{
	class DefaultServiceMessages : public AhsokaMessagesBase
	{
		public:
			DefaultServiceMessages()
			{
%REGISTER_SERVICE_MESSAGES%
			}
	};
}
